/*
 * MonoBehaviour that schedules local notifications when the app is paused and cancels them all on
 * resume. Awake registers the coffee-count message and initializes the Android notification
 * helper. CofSend records when coffee will have recovered. OnApplicationPause walks
 * NotificationMessage's push list and schedules by item type, numbering ids from 1 on each pause.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class Notification : MonoBehaviour
{
	List<PushItem> pushList;
	 int leftCof;
	 int recoverTime;
	 /// <summary>
	 /// currentTime and totalTime are whole seconds taken from DateTime ticks, which count
	 /// 100-nanosecond units.
	 /// </summary>
	 long currentTime ;
	 long totalTime;

	void Awake()
	{
		SingleTon<NotificationCentre>.GetInstance().RegisterMessage(MessageContent.Message_Notification,CofSend);
		AndroidHelp.InitNotification ();
	}

	void OnApplicationPause(bool pause)
	{
		// Range with ints excludes the upper bound, so the value is 7 to 13; it selects which
		// type-2 item is sent this time.
		int randomNum = UnityEngine.Random.Range (7, 14);
		GetMessageContent ();
		// Notifications are scheduled only when pausing with the notice preference at 1; resuming,
		// or pausing with it off, cancels everything.
		if (pause&&PlayerPrefs.GetInt ("notice")==1) {
			int notificationId = 1;
			foreach (var item in pushList) {
				if (item.ItemType == 1) {
					var text = Manager.LanguageManager.Instance.localLanguageDict [item.SendMessageContent] [Manager.LanguageManager.languageKind];
					AndroidHelp.SendLocalNotification (item.TimeSpan, "lovestory", text, notificationId);
				
					notificationId++;
				}
				if (item.ItemType == 2 && item.ItemId == randomNum) {
					int firstDelay = DelayTime (item.SpecifiedTime);
					var text = Manager.LanguageManager.Instance.localLanguageDict [item.SendMessageContent] [Manager.LanguageManager.languageKind];
					// Schedules the message at the same hour on three consecutive days, adding
					// 86400 seconds per step.
					for (int i = 0; i < 3; i++) {
						int delay = firstDelay + i * 60 * 60 * 24;
						AndroidHelp.SendLocalNotification (delay, "lovestory", text, notificationId);
						notificationId++;
					}
				}
				if (item.ItemType == 3) {
					var text = Manager.LanguageManager.Instance.localLanguageDict [item.SendMessageContent] [Manager.LanguageManager.languageKind];
					currentTime = System.DateTime.Now.Ticks/10000000;
					int coffeeNum =int.Parse (GetProperty.instatce.coffeNum);
					// Sent only below 4 coffee, with its delay running from now to the totalTime
					// set by CofSend; the id advances either way.
					if (coffeeNum < 4) {
						long second = totalTime - currentTime;
						AndroidHelp.SendLocalNotification ((int)second, "loverStory", text,notificationId);
					}

					notificationId++;
				}
			}
		} else {
			AndroidHelp.CancelLocalNotification ();
		}
	}

	//得到推送的内容
	void GetMessageContent()
	{
		pushList=NotificationMessage.Instance.PushList;
	}

	/// <summary>
	/// Returns the seconds until the next occurrence of the given hour. With hour 20, at 21:30 it
	/// gives 86400 - 5400 = 81000, and at 18:00 it gives 7200. hour must be 0 to 23, or the
	/// DateTime constructor throws.
	/// </summary>
	int DelayTime(int hour)
	{
		int year = DateTime.Now.Year;
		int month=DateTime.Now.Month;
		int day = DateTime.Now.Day;
		DateTime todayAtHour;
		todayAtHour = new DateTime (year,month,day, hour, 0,0); 
		int time;
		if (DateTime.Now.Hour >= hour) {
			time=(int)(24 * 60 * 60 - (DateTime.Now.Ticks - todayAtHour.Ticks)/10000000);
		
		}else{
			
			time=(int)(((todayAtHour.Ticks - DateTime.Now.Ticks)/10000000));
		}
		return time;
	}

	void CofSend(params object[] param)
	{
		leftCof = int.Parse (param[0].ToString());
		recoverTime =int.Parse(param[1].ToString());
		if (leftCof < 4) {
			// With 1 coffee left and recoverTime 100, this is 100 + 2 * 360 = 820 seconds from
			// now; at 4 or more, totalTime keeps its previous value.
			totalTime =recoverTime+ (4 - leftCof-1) * 60*6 + System.DateTime.Now.Ticks/10000000;
		}
	}
}
