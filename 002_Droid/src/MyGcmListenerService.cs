/*
 * Receives Google Cloud Messaging pushes and shows each one's "message" value as a local
 * notification titled "ATLAS". The special message "DropTables" instead drops the offline database
 * tables, posts a fixed notice and then kills the app's own process.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using BelvaRo.Droid.DependencyService.Notification;

[Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
public class MyGcmListenerService : GcmListenerService
{
	public override void OnMessageReceived(string from, Bundle data)
	{
		// Only the "message" key of the bundle is used; the sender and message are merely logged.
		string message = data.GetString("message");

		Log.Debug("MyGcmListenerService", "From:    " + from);
		Log.Debug("MyGcmListenerService", "Message: " + message);

		SendNotification(message);
	}
	public void SendNotification(string message)
	{
		bool  KillApp = false;
		// The kill flag is only acted on after Notify, so the notice is posted before the process
		// ends.
		if (message == "DropTables")
		{
			KillApp = true;
			message = "ATLAS Data Removed";
			BelvaRo.DL.SQLite.Connection.AtlasOfflineDB.getInstance().DropTables();
		}

		Intent intent = new Intent();
		// SetContentIntent is called twice below; the later call with this intent (request code 0,
		// CancelCurrent) is the one the built notification keeps.
		var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.CancelCurrent);
		var contentIntent = PendingIntent.GetActivity(this, 1, intent, 0);

		var notificationBuilder = new NotificationCompat.Builder(this)
											.SetAutoCancel(true)
											.SetContentIntent(contentIntent)
											.SetSmallIcon(Notification_Android.NotificationIcon)
											.SetContentTitle("ATLAS")
											.SetContentText(message)
											.SetLights(Color.Blue, 600, 600)
											.SetStyle(new Android.Support.V4.App.NotificationCompat.BigTextStyle()
    .BigText(message))
											.SetContentIntent(pendingIntent);

		var notificationManager = (NotificationManager)GetSystemService(NotificationService);
		// A random id from 0 to 998 lets successive notifications stack instead of replacing one
		// another, though two can share an id.
		var id = new Java.Util.Random().NextInt(999);
		notificationManager.Notify(id, notificationBuilder.Build());

		if (KillApp)
		{
			global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
		}

	}
}
