// Stand-in for the Android native plugin's device features: pop-ups (answered by the host), notifications, mail, immersive mode.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { YES, NO }

// A native pop-up: printed when created, open until the host answers it with AnswerLast.
public abstract class AndroidPopUp
{
	static readonly List<AndroidPopUp> open = new List<AndroidPopUp>();

	static AndroidPopUp()
	{
		Engine.Resetting += () => open.Clear();
	}

	protected void Open(string text)
	{
		open.Add(this);
		Debug.Log(text);
	}

	// Host side: answers the newest open pop-up ("yes"/"no" for a dialog, "ok" for a message).
	// False when nothing is open or the answer does not fit it.
	public static bool AnswerLast(string answer)
	{
		if (open.Count == 0 || answer == null)
			return false;
		AndroidPopUp last = open[open.Count - 1];
		Action close = last.Answer(answer.Trim().ToLowerInvariant());
		if (close == null)
			return false;
		open.Remove(last);
		close();
		return true;
	}

	// What closing with this answer does, or null when the answer does not fit.
	protected abstract Action Answer(string answer);
}

public class AndroidDialog : AndroidPopUp
{
	public event Action<AndroidDialogResult> OnComplete = delegate { };

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		AndroidDialog dialog = new AndroidDialog();
		dialog.Open("[dialog] " + title + ": " + message + " [" + yes + " = yes / " + no + " = no]");
		return dialog;
	}

	protected override Action Answer(string answer)
	{
		if (answer == "yes")
			return () => OnComplete(AndroidDialogResult.YES);
		if (answer == "no")
			return () => OnComplete(AndroidDialogResult.NO);
		return null;
	}
}

public class AndroidMessage : AndroidPopUp
{
	public event Action OnComplete = delegate { };

	public static AndroidMessage Create(string title, string message)
	{
		return Create(title, message, "Ok");
	}

	public static AndroidMessage Create(string title, string message, string ok)
	{
		AndroidMessage popUp = new AndroidMessage();
		popUp.Open("[message] " + title + ": " + message + " [" + ok + " = ok]");
		return popUp;
	}

	protected override Action Answer(string answer)
	{
		if (answer == "ok")
			return () => OnComplete();
		return null;
	}
}

public class AndroidNotificationManager
{
	public static AndroidNotificationManager instance
	{
		get { return Singleton<AndroidNotificationManager>.instance; }
	}

	int lastId;

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		lastId++;
		Debug.Log("[notification] #" + lastId + " scheduled in " + seconds + " s: " + title + " - " + message);
		return lastId;
	}

	public void CancelAllLocalNotifications()
	{
		Debug.Log("[notification] all local notifications cancelled");
	}
}

public static class AndroidSocialGate
{
	public static void SendMail(string chooserTitle, string body, string subject, string recipients, Texture2D attachment)
	{
		string attached = attachment != null ? attachment.width + "x" + attachment.height + " image" : "no attachment";
		Debug.Log("[mail] to " + recipients + ", subject '" + subject + "', body '" + body + "', chooser '" + chooserTitle + "', " + attached);
	}
}

public class ImmersiveMode
{
	public static ImmersiveMode instance
	{
		get { return Singleton<ImmersiveMode>.instance; }
	}

	public void EnableImmersiveMode()
	{
		Debug.Log("[device] immersive mode enabled: system bars hidden");
	}
}
