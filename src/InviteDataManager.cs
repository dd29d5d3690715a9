/*
 * Scene-bound singleton that holds the ordered list of invite reward tiers. Instance is normally
 * set in Awake; before that runs, the getter looks up the component on a named scene object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 邀请信息管理
/// </summary>
public class InviteDataManager : MonoBehaviour {
    private static InviteDataManager _instance;
	private List<InviteData> _inviteDataList;
    public static InviteDataManager Instance
	{
		get {
            if (_instance == null)
            {
                // If that scene object is absent, Find returns null and the GetComponent call
                // throws.
                _instance = GameObject.Find("LandStManager/Text").GetComponent<InviteDataManager>();
            }
            return _instance;
		}
	}
    void Awake()
    {
        _instance = this;
    }
	public List<InviteData> InviteDataList
	{
		get 
		{
			// Created lazily, so readers get an empty list instead of null.
			if(_inviteDataList==null)
			{
				_inviteDataList=new List<InviteData>();
			
			}
			return _inviteDataList;
		}
        set { _inviteDataList = value; }
	}

    /// <summary>
    /// 通过下标获取奖励
    /// </summary>
	public int GetRewardByIndex(int index)
	{
        // Returns -1 when the list was never created; an index outside the list still throws.
        if (_inviteDataList == null)
        {
            Debug.LogError("_inviteDataList is null");
            return -1;
        }
		return _inviteDataList[index].RewardNum;
	}
}
