/*
 * Static helpers for folders and files: create a folder if missing, and test for or delete a file
 * by path. CreatFile stores the content in PlayerPrefs under name instead of writing to disk.
 */
using UnityEngine;
using System.IO;

public class IOFile
{
    // 參数: path -> 创建文件夹/ ../ 文件名
    public static void CreatFolder(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    // 创建文件
    public static void CreatFile(string name, string content)
    {
        PlayerPrefs.SetString(name, content);
    }

    // 文件是否存在
    public static bool IsFileExists(string path)
    {
        FileInfo fileInfo = new FileInfo(path);
        return fileInfo.Exists;
    }

    // 删除文件
    public static void DeleFile(string fileName)
    {
        // Returns quietly when the file does not exist.
        if (!File.Exists(fileName))
            return;
        File.Delete(fileName);
    }
}
