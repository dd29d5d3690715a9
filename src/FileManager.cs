using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class FileManager
{

    public FileManager()
    {
    }

    /// <summary>
    /// Only the first line is parsed as the version; an empty file throws on lines[0] and
    /// non-numeric text throws in int.Parse.
    /// </summary>
    public static int ReadSqliteVersion(string filePath) {
        List<string> lines = new List<string>();
        StreamReader sr = File.OpenText(filePath);
        string line = string.Empty;
        while ((line = sr.ReadLine()) != null) {
            lines.Add(line);
        }
        sr.Close();
        sr.Dispose();
        return int.Parse(lines[0]);
    }


    /// <summary>
    /// Any existing file is deleted first, so the new data fully replaces the old contents.
    /// </summary>
    public static void WriteSqliteVersion(string filePath, string data) {
        StreamWriter sw;
        FileInfo info = new FileInfo(filePath);

        if (!info.Exists)
        {
            sw = info.CreateText();
        }
        else
        {
            File.Delete(filePath);
            sw = info.CreateText();
        }
        sw.Write(data);
        sw.Close();
        sw.Dispose();
    }

}
