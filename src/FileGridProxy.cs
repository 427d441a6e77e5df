/*
 * Fills one file-list entry from a FileInfo and shows the file name without its extension. A click
 * broadcasts FileSelect with that FileInfo, and ClearData hides the entry.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文件列表_子物体
/// </summary>
public class FileGridProxy : MonoBehaviour
{
    Button btnClick;
    Text txtFileName;
    FileInfo fileInfo;

    void Awake()
    {
        btnClick = gameObject.GetComponent<Button>();
        txtFileName = Util.GetChildControl<Text>(gameObject, "txtFileName");
        btnClick.onClick.AddListener(OnClick);
    }

    public void SetData(FileInfo _info)
    {
        gameObject.SetActive(true);
        fileInfo = _info;
        txtFileName.text = Path.GetFileNameWithoutExtension(fileInfo.Name);
    }

    public void ClearData()
    {
        gameObject.SetActive(false);
    }

    void OnClick()
    {
        // Sends whatever FileInfo SetData last stored, so before any SetData the payload is null.
        Send.SendMsg(SendType.FileSelect, fileInfo);
    }
}
