// A plain stand-in of the device's local notification service (the native plugin): no saved
// notifications, and a built notification is only logged.
using UnityEngine;

public static class NativeNotifications
{
	public static T CallNative<T>(string method)
	{
		return default(T);
	}

	public class Builder
	{
		readonly string title, message;
		int delay;

		public Builder(string title, string message)
		{
			this.title = title;
			this.message = message;
		}

		public Builder DelaySeconds(int seconds)
		{
			delay = seconds;
			return this;
		}

		public Builder StyleType(int style)
		{
			return this;
		}

		public void Build()
		{
			Debug.Log("Notification in " + delay + " s: " + title + " - " + message);
		}
	}
}
