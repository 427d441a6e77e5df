/*
 * Loads prefabs from Resources folders by name, and reads and writes the editor's level text files
 * and preview images in the Editor folder under the persistent data path. Writes create that
 * folder first and overwrite any file of the same name. Loads log an error and skip the callback
 * when the file is missing, so the callback runs only on success and before the method returns.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 资源加载和编辑器文件读写
/// </summary>
public class LocalAssetMgr : Singleton<LocalAssetMgr>
{
    /// <summary>
    /// 编辑器关卡和图片所在文件夹
    /// </summary>
    public string EditorFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "Editor"); }
    }

    public GameObject Load_Prefab(string name)
    {
        // Returns the prefab asset itself, not an instance, or null when none is found.
        return Resources.Load<GameObject>("Prefabs/" + name);
    }

    public GameObject Load_Avatar(string name)
    {
        return Resources.Load<GameObject>("Avatar/" + name);
    }

    public GameObject Load_Anim(string name)
    {
        return Resources.Load<GameObject>("Anim/" + name);
    }

    /// <summary>
    /// 写关卡文件 NAME.txt
    /// </summary>
    public void CreateOrOpenFile(string name, string info)
    {
        Directory.CreateDirectory(EditorFilePath);
        File.WriteAllText(Path.Combine(EditorFilePath, name + ".txt"), info);
    }

    /// <summary>
    /// 写预览图 NAME.png
    /// </summary>
    public void CreatPng(string name, Texture2D texture)
    {
        Directory.CreateDirectory(EditorFilePath);
        File.WriteAllBytes(Path.Combine(EditorFilePath, name + ".png"), texture.EncodeToPNG());
    }

    public void LoadFile(string path, string name, Action<string> callBack)
    {
        string file = Path.Combine(path, name + ".txt");
        if (!File.Exists(file))
        {
            Debug.LogError("no file:" + file);
            return;
        }
        callBack(File.ReadAllText(file));
    }

    public void LoadPng(string path, string fileName, Action<Texture2D> callBack)
    {
        // fileName must carry its extension, unlike LoadFile, which adds ".txt".
        string file = Path.Combine(path, fileName);
        if (!File.Exists(file))
        {
            Debug.LogError("no file:" + file);
            return;
        }
        // The 2×2 size is only a starting point; LoadImage resizes the texture to the image.
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(file)))
        {
            Debug.LogError("not an image:" + file);
            return;
        }
        callBack(texture);
    }
}
