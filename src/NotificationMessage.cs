/*
 * PushItem is a read-only record of one push-message setting. NotificationMessage holds the list
 * of them as a scene singleton, which Notification reads when scheduling.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// As Notification uses it, ItemType 1 sends after TimeSpan seconds, 2 sends daily at hour
/// SpecifiedTime and is picked by ItemId, and 3 sends once coffee has recovered; SendMessageContent
/// is a language-dictionary key.
/// </summary>
public class PushItem{
	int itemId;
	int itemType;
	int cofNum;
	int timeSpan;
	int specifiedTime;
	string messageContent;

	public PushItem(int id,int type,int num,int time_span,int time_specified,string content){
		this.itemId = id;
		this.itemType = type;
		this.cofNum = num;
		this.timeSpan = time_span;
		this.specifiedTime = time_specified;
		this.messageContent = content;
	}

	public int ItemId
	{
		get{
			return this.itemId;
		}
	}

	public int ItemType
	{
		get{
			return this.itemType;
		}
	}

	public int CofNum
	{
		get{
			return this.cofNum;
		}
	}

	public int TimeSpan
	{
		get{
			return this.timeSpan;
		}
	}

	public int SpecifiedTime
	{

		get{
			return this.specifiedTime;
		}
	}

	public string SendMessageContent
	{
		get{
			return this.messageContent;
		}
	}
}

public class NotificationMessage : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it is null until then.
	/// </summary>
	private static NotificationMessage instance;
	private List<PushItem> pushList;

	public static NotificationMessage Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Created empty on first access and returned by reference, so callers fill it by adding to the
	/// returned list.
	/// </summary>
	public List<PushItem> PushList {
		get {
			if (pushList == null) {
				pushList = new List<PushItem> ();
			}
			return pushList;
		}
	}

	void Awake()
	{
		instance = this;
	}
}
