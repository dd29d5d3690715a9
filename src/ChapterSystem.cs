/*
 * Reads and writes chapter definitions as XML. LoadChapter turns every chapter element under the
 * root into a ChapterItem, taking its id, name, chapterContent and unlock attributes. SetChapter
 * rewrites the unlock attribute of chapters with a given name and saves the result. When
 * chapters.xml is absent from persistent data, the text comes from the chapters resource and is
 * copied to PlayerPrefs; otherwise it comes from PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class ChapterSystem
{
    public static List<ChapterItem> LoadChapter()
    {
        XmlDocument xmlDoc = new XmlDocument();
        // A null XmlResolver keeps the parser from fetching external resources such as DTDs.
        xmlDoc.XmlResolver = null;
        string chaptersURL = Application.persistentDataPath + "/chapters.xml";
        // The file only decides the source; once it exists, the PlayerPrefs copy is parsed rather
        // than the file.
        if (!File.Exists(chaptersURL))
        {
            TextAsset text = Resources.Load<TextAsset>("chapters");
            xmlDoc.LoadXml(text.text);
            PlayerPrefs.SetString("chapters", text.text);
        }
        else
        {
            string chapters = PlayerPrefs.GetString("chapters");
            xmlDoc.LoadXml(chapters);
        }
        XmlElement xmlElement = xmlDoc.DocumentElement;
        XmlNodeList nodelist = xmlElement.SelectNodes("chapter");
        List<ChapterItem> items = new List<ChapterItem>();
        foreach (XmlElement node in nodelist)
        {
            ChapterItem chapter = new ChapterItem();
            chapter.chapterID = node.GetAttribute("id");
            chapter.chapterName = node.GetAttribute("name");
            chapter.content = node.GetAttribute("chapterContent");
            // Only the exact value 1 unlocks; a missing attribute reads as an empty string and
            // gives a locked chapter.
            if (node.GetAttribute("unlock") == "1")
            {
                chapter.UnLock = true;
            }
            else
            {
                chapter.UnLock = false;
            }
            items.Add(chapter);
        }
        return items;
    }

    public static void SetChapter(string name, bool unlock)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        string chaptersURL = Application.persistentDataPath + "/chapters.xml";
        // Relies on the PlayerPrefs copy, so LoadChapter must have stored it first.
        string chapters = PlayerPrefs.GetString("chapters");
        xmlDoc.LoadXml(chapters);
        XmlElement xmlElement = xmlDoc.DocumentElement;
        XmlNodeList nodelist = xmlElement.SelectNodes("chapter");
        foreach (XmlElement node in nodelist)
        {
            // Every chapter with a matching name is changed, not just the first.
            if (node.GetAttribute("name") == name)
            {
                if (unlock)
                {
                    Debug.Log(node.GetAttribute("name"));
                    node.SetAttribute("unlock", "1");
                }
                else
                {
                    node.SetAttribute("unlock", "0");
                }
            }
        }
        // Saves to the file and to the PlayerPrefs copy that LoadChapter reads once the file exists.
        xmlDoc.Save(chaptersURL);
        PlayerPrefs.SetString("chapters", xmlDoc.OuterXml);
    }
}
