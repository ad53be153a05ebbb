// Stands in for the Android native plug-in's rate dialog: it prints the dialog, which no one answers here.
using System;

public enum AndroidDialogResult { RATED, REMIND, DECLINED }

public enum IOSDialogResult { RATED, REMIND, DECLINED }

public class AndroidRateUsPopUp {
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidRateUsPopUp Create (string title, string message, string url) {
		Console.WriteLine ("dialog " + title + ": " + message + " " + url);
		return new AndroidRateUsPopUp ();
	}
}
