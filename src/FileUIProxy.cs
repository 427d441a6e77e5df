/*
 * Runs the editor file dialog: Awake finds its controls and the grid prefab, and Open fills the
 * grids with the .png or .txt files of the editor folder. A FileSelect message from a grid copies
 * that file's name without extension into the name field. Sure sends FileSure with the dialog type
 * and that name, then closes; both buttons play the click sound.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑器的文件对话框：列出编辑器文件夹中的关卡或图片，确定后发送 FileSure
/// </summary>
public class FileUIProxy : MonoBehaviour
{
    InputField iptName;
    Button btnSure;
    Button btnCancel;
    Transform cvsFile;
    GameObject filePrefab;
    List<FileGridProxy> fileProxyList = new List<FileGridProxy>();

    FileUIType fileUIType;

    void Awake()
    {
        iptName = Util.GetChildControl<InputField>(gameObject, "iptName");
        btnSure = Util.GetChildControl<Button>(gameObject, "btnSure");
        btnCancel = Util.GetChildControl<Button>(gameObject, "btnCancel");
        cvsFile = Util.GetChildControl<Transform>(gameObject, "cvsFile");
        filePrefab = Singleton<LocalAssetMgr>.Instance.Load_Prefab("fileGrid");

        btnSure.onClick.AddListener(OnSureClick);
        btnCancel.onClick.AddListener(OnCancelClick);
    }

    public void Open(FileUIType _type, string name)
    {
        // Registers FileSelect only when the dialog was hidden, so a second Open while shown adds
        // no second handler; Close unregisters it.
        if (!gameObject.activeSelf)
        {
            Send.RegisterMsg(SendType.FileSelect, OnFileSelect);
        }
        fileUIType = _type;
        gameObject.SetActive(true);
        iptName.text = name;

        // A missing folder leaves this empty, so every grid is cleared.
        FileInfo[] files = new FileInfo[0];
        DirectoryInfo folder = new DirectoryInfo(Singleton<LocalAssetMgr>.Instance.EditorFilePath);
        if (folder.Exists)
        {
            files = folder.GetFiles(fileUIType == FileUIType.LoadPng ? "*.png" : "*.txt");
        }

        // Grids are reused and only ever added: with 3 grids and 5 files two are created, and with
        // 5 grids and 2 files the last three are cleared.
        for (int i = fileProxyList.Count; i < files.Length; i++)
        {
            GameObject grid = GameObject.Instantiate(filePrefab);
            grid.transform.SetParent(cvsFile, false);
            fileProxyList.Add(Util.AddMissingComponent<FileGridProxy>(grid));
        }
        for (int i = 0; i < fileProxyList.Count; i++)
        {
            if (i < files.Length)
            {
                fileProxyList[i].SetData(files[i]);
            }
            else
            {
                fileProxyList[i].ClearData();
            }
        }
    }

    public void Close()
    {
        Send.UnregisterMsg(SendType.FileSelect, OnFileSelect);
        gameObject.SetActive(false);
    }

    void OnFileSelect(params object[] objs)
    {
        FileInfo info = (FileInfo)objs[0];
        iptName.text = Path.GetFileNameWithoutExtension(info.Name);
        if (fileUIType == FileUIType.LoadPng)
        {
            // For image loads, the extension that the name field drops is kept on DrawWindow.
            BaseWindowWrapper<DrawWindow>.Instance.FileExtension = info.Extension;
        }
    }

    void OnSureClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        // An empty name sends nothing and leaves the dialog open.
        if (string.IsNullOrEmpty(iptName.text))
        {
            return;
        }
        Send.SendMsg(SendType.FileSure, fileUIType, iptName.text);
        Close();
    }

    void OnCancelClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        Close();
    }
}
