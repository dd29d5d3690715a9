/*
 * Singleton message hub that maps each string key to one handler delegate, so components can call
 * each other by key without holding references.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationCentre : SingleTon<NotificationCentre> {

	public delegate void MessageDelegate(params object[] obj);

	Dictionary<string,MessageDelegate> _messageCache = new Dictionary<string, MessageDelegate>();

	/// <summary>
	/// A key that is already present is logged and ignored; the first handler stays until
	/// RemoveMessage.
	/// </summary>
	public void RegisterMessage(string messageKey,MessageDelegate md)
	{
		if (_messageCache.ContainsKey(messageKey)) {
			Debug.LogError (messageKey + " don't rigist again");
			return;
		}
        _messageCache.Add(messageKey, md);
	}

	public void SendMessage(string messageKey)
	{
		// The handler receives a null array, not an empty one.
		SendMessage (messageKey, null);
	}
	public void SendMessage(string messageKey,params object[] messageContent)
	{
		// Sending to an unregistered key logs an error and does nothing.
		if (!_messageCache.ContainsKey(messageKey)) {
			Debug.LogError (messageKey + " don't rigist ");
			return;
		}
		_messageCache [messageKey] (messageContent);
	}

	public void RemoveMessage(string message)
	{
		if (_messageCache.ContainsKey(message)) {
			_messageCache.Remove (message);
		}
	}
}
