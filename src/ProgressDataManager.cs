/*
 * Scene singleton that holds per-story chapter costs and answers price lookups by story name and
 * chapter index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ProgressDataManager : MonoBehaviour {
	private static ProgressDataManager _instance;
	private List<ProgressData> _progressDataList;
	public List<TempClass> TempClassList = new List<TempClass>();
	public static ProgressDataManager Instance {
		get {
			// If read before Awake, the instance is taken from the object at path
			// LandStManager/Text, which must exist and carry this component.
			if (_instance == null) {
				_instance = GameObject.Find ("LandStManager/Text").GetComponent<ProgressDataManager> ();
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	public List<ProgressData> ProgressDataList {
		get {
			if (_progressDataList == null) {
				_progressDataList = new List<ProgressData> ();
			}
			return _progressDataList;
		}set{
			_progressDataList = value;
		}
	}


	/// <summary>
	/// Uses the first story whose id matches and returns -1 if none does; a chapter index missing
	/// from that story makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public int GetPrice(string storyName,int chapterIndex)
	{
		for (int i = 0; i < ProgressDataList.Count; i++) {
			if (ProgressDataList [i].StoryID.Equals (storyName)) {
				return ProgressDataList [i].chapterCost [chapterIndex];
			}
		}
		return -1;
	}
}
