/*
 * Per-story record keyed by story id; chapterCost maps a chapter index to its cost.
 */
using UnityEngine;
using System.Collections.Generic;


//依据故事的Id取出
public class ProgressData{
	string storyId;
	public Dictionary<int,int> chapterCost;
	public  ProgressData(string id){
		this.storyId = id;
		chapterCost = new Dictionary<int,int> ();
	}

	public string StoryID {
		get {
			return this.storyId;
		}
	}

}
