// Stand in for the analytics, ad and leaderboard services: each prints what it would send or show.
using System;
using UnityEngine;

public class GoogleAnalytics_CS {
	public static GoogleAnalytics_CS Instance = new GoogleAnalytics_CS ();

	public void LogScreen (string title) {
		Console.WriteLine ("analytics " + title);
	}
}

public class GoogleAds_CS {
	public static GoogleAds_CS Instance = new GoogleAds_CS ();

	public void ShowInterstitial () {
		Console.WriteLine ("interstitial ad");
	}
}

public class Leaderboard_CS {
	public static Leaderboard_CS Instance = new Leaderboard_CS ();
	private int best;

	public void StartLeaderboards () {
		int saved = PlayerPrefs.GetInt ("highScore");
		best = Math.Max (best, saved);
		Console.WriteLine ("leaderboard signed in, reported " + saved);
	}

	public void ShowLeaderboard () {
		Console.WriteLine ("leaderboard best " + best);
	}
}
