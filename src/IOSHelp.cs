/*
 * iOS counterpart of AndroidHelp's notification API. Only InitRemoteNotification acts: it
 * subscribes to the notification manager's token event and then calls RequestNotification.
 */
using UnityEngine;
public class IOSHelp
{
		public static void SendLocalNotification(int secondsAfter, string title, string text, int iconBadgeNumber) {
		}

		public static void CancelLocalNotification()
		{
		}
		public static void CleanNotification()
		{
		}

		public static void RegisterNotifications()
		{
		}
		public static void InitRemoteNotification(System.Action<string> onToken) {
			// Each call adds another listener, so calling twice delivers every later token twice;
			// a null or empty token is logged and not passed on.
			DalneRio.SWNotificationManager.Instance.onReceiveNotificationToken.AddListener ((token) => {
				if (string.IsNullOrEmpty (token)) {
					Debug.LogError("ReceiveTokenCallback = null");
				} else {
					Debug.LogErrorFormat("NotificationToken = {0}",token);	
					onToken(token);
				} 
			});


			DalneRio.SWNotificationManager.Instance.RequestNotification ();
		}


		
}
