/*
 * Plain chapter record that ChapterSystem.LoadChapter fills from the chapters XML.
 */
using UnityEngine;

public class ChapterItem
{

    public string chapterID = null;
    public string chapterName = null;
    public bool UnLock = false;
    public string content = null;
}
