/*
 * Holds a story's name, its chapter count and the list of per-chapter keys built from them.
 */
using System.Collections.Generic;

public class StoryData
{
    private string storyName;
    private int chapterLength;            //章数

    private List<string> chapters;        //保存时章数里的值

    public StoryData(string storyname, int chapterlength)
    {
        storyName = storyname;
        chapterLength = chapterlength;
        chapters = new List<string>();
        // Builds one key per chapter, starting at 1: ("A", 3) gives AChapter1, AChapter2,
        // AChapter3; a length of 0 or less leaves the list empty.
        for (int i = 1; i <= chapterlength; i++)
        {
            chapters.Add(storyname + "Chapter" + i);
        }
    }


    public string StoryName
    {
        get
        {
            return storyName;
        }

        set
        {
            storyName = value;
        }
    }

    /// <summary>
    /// Setting ChapterLength or StoryName later does not rebuild Chapters, so the keys can stop
    /// matching these values.
    /// </summary>
    public int ChapterLength
    {
        get
        {
            return chapterLength;
        }

        set
        {
            chapterLength = value;
        }
    }

    public List<string> Chapters
    {
        get
        {
            return chapters;
        }

        // Replaces the list reference itself, so the caller and this object share whatever list is
        // passed in.
        set
        {
            chapters = value;
        }
    }
};
