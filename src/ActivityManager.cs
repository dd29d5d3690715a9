/*
 * Holds the list of ActivityData records and finds one by id. The instance is set in Awake; before
 * that, first access looks it up on the scene object at LandStManager/Text. The list getter
 * creates an empty list when none has been assigned, so callers never get null from it.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ActivityManager : MonoBehaviour
{
	private static ActivityManager _instance;
	private List<ActivityData> _activityDataList;

	public static ActivityManager Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.Find ("LandStManager/Text").GetComponent<ActivityManager> ();
			}
			return _instance;
		}
	}

    public List<ActivityData> ActivityDataList
    {
        get
        {
            if (_activityDataList == null)
            {
                _activityDataList = new List<ActivityData>();
            }
            return _activityDataList;
        }
        set
        {
            _activityDataList = value;
        }
    }


	// Use this for initialization
	void Awake ()
	{
		_instance = this;
        if (_activityDataList == null)
        {
            _activityDataList = new List<ActivityData>();
        }
	}

    #region 获取指定ID的活动数据

    /// <summary>
    /// Searches in list order and returns the first record whose ActivityId equals id, so with
    /// duplicate ids the later entries are never returned. Returns null when no entry matches or
    /// the list is empty.
    /// </summary>
    public ActivityData GetDataFromId(string id)
    {
        if (_activityDataList == null)
        {
            Debug.LogError("_activityDataList is null");
        }
        for (int i = 0; i < _activityDataList.Count; i++)
        {
            if (_activityDataList[i].ActivityId.Equals(id))
            {
                return _activityDataList[i];
            }
        }
        return null;
    }

    #endregion

}
