/*
 * Starts OneSignal remote push notifications when the component starts, passing the Android and
 * GMS ids and a handler that only writes a log line for each notification.
 */
using Velnotia.Notifications;
using UnityEngine;
using System.Collections.Generic;

public class CrossPlatformPushNotificationController : MonoBehaviour {
	

	public string _IOSOneSignalId;
	public string _androidOneSignalId;
	public string _gmsAppId;


	// Use this for initialization
	void Start () {

		//      Handle message
		OneSignal.Init(_androidOneSignalId, _gmsAppId, HandleNotification);
	
	}

	// Handle remote push notification
	static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		Debug.Log("Handle push notification from One Signal");
	}
}
