/*
 * Immutable record of one chapter's cost, keyed by story id and chapter number, holding the same
 * data a ProgressData keeps in its chapterCost map.
 */
using UnityEngine;

public class TempClass {
	string storyId;
	int chapter;
	int chapterCost;
	public TempClass(string id,int chapter,int chapterCost){
		this.storyId = id;
		this.chapter = chapter;
		this.chapterCost = chapterCost;
	}

	public string StoryID {
		get {
			return this.storyId;
		}
	}
	public int Chapter {
		get {
			return this.chapter;
		}
	}
	public int ChapterCost {
		get {
			return this.chapterCost;
		}
	}
}
