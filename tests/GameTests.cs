/*
 * Each test wipes the saved preferences, builds a fresh scene with Load and plays it with
 * EasyTouch touches, key presses and runs of frames. It then checks the controller's fields and
 * the console output captured here. The helpers chain: Insert is Push followed by Ready. Push
 * first turns the plug with a right swipe when its side is not the one asked for, and waits for
 * that turn with Ready. Frames move time by 1/60 s, so a wait of n seconds is n × 60 frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Plays the scene from example/ as a player does; the engine stand-in is static, so these run one at a time.
public class GameTests {
	GameController_CS game;
	StringWriter output = new StringWriter ();

	public GameTests () {
		// Capturing the console is how prints from the services, sounds and dialogs get checked.
		Console.SetOut (output);
		// DeleteAll also rewrites the prefs file, so no saved score or sound choice carries over
		// from an earlier test.
		PlayerPrefs.DeleteAll ();
	}

	void Load () {
		game = Scene.Load ();
		// One frame runs every Start, which fills the score texts and picks the background.
		Engine.Frame ();
	}

	void Touch (float x, float y) {
		EasyTouch.Touch (new Vector2 (0, 0), new Vector2 (x, y));
	}

	// Runs frames until the plug takes a turn or a push again.
	void Ready () {
		// i == 0 makes at least one frame run even when the plug already reads ready. The cap of
		// 600 frames is ten seconds at 60 frames a second.
		for (int i = 0; i < 600 && (i == 0 || !game.usbAnimation.IsReady ()); i++) {
			Engine.Frame ();
		}
	}

	void Push (bool ok) {
		if (game.usbAnimation.StateOk () != ok) {
			Touch (200, 0);
			Ready ();
		}
		Touch (0, 200);
	}

	void Insert (bool ok) {
		Push (ok);
		Ready ();
	}

	float Battery () {
		return game.batteryBarImg.rectTransform.localScale.x;
	}

	[Fact]
	public void StartShowsSavedBestAndSound () {
		PlayerPrefs.SetInt ("highScore", 7);
		PlayerPrefs.SetInt ("sounds", 1);
		Load ();
		Assert.Equal ("0", game.scoreText.text);
		Assert.Equal ("Best: 7", game.highScoreText.text);
		Assert.Same (game.soundsOff, game.soundsButtonImage.sprite);
		Assert.Equal (0, AudioListener.volume);
		Assert.Equal (0, game.GetComponent<AudioSource> ().volume);
		Assert.Contains (game.gameCamera.backgroundColor, game.bgColors);
		Assert.Contains ("analytics Game Started", output.ToString ());
	}

	[Fact]
	public void SwipesAndTapTurnThePlug () {
		Load ();
		Touch (200, 0);
		Ready ();
		// The first swipe from the menu starts the match, hides the menu and turns the plug.
		Assert.False (game.usbAnimation.StateOk ());
		Assert.False (game.mainStuff.gameObject.activeInHierarchy);
		Assert.Contains ("analytics Match Started", output.ToString ());
		Touch (-200, 0);
		Ready ();
		Assert.True (game.usbAnimation.StateOk ());
		// A tap turns the plug as a swipe does.
		Touch (0, 0);
		Ready ();
		Assert.False (game.usbAnimation.StateOk ());
		// A down swipe neither turns nor inserts the plug.
		Touch (0, -200);
		Ready ();
		Assert.False (game.usbAnimation.StateOk () || game.usbAnimation.IsInserted ());
	}

	[Fact]
	public void InsertScoresOrLoses () {
		// With notFirstLost set, a wrong insert is a plain loss rather than the swipe tutorial, as
		// FirstWrongInsertPlaysTheSwipeTutorial shows.
		PlayerPrefs.SetInt ("notFirstLost", 1);
		Load ();
		Insert (true);
		Assert.Equal ("1", game.scoreText.text);
		Assert.Equal ("Best: 1", game.highScoreText.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("highScore"));
		Insert (false);
		Assert.Contains ("leaderboard signed in, reported 1", output.ToString ());
		Assert.Contains ("analytics Lost At 1", output.ToString ());
	}

	[Fact]
	public void TimerDrainsTurnsRedAndLoses () {
		Load ();
		Touch (200, 0);
		// Seven seconds of the first ten-second timer leave about 0.3 of the bar.
		Engine.Frames (7);
		Assert.InRange (Battery (), 0.27f, 0.31f);
		Assert.Equal (Color.white, game.batteryBarImg.color);
		Engine.Frames (0.6f);
		Assert.Equal (Color.red, game.batteryBarImg.color);
		// By 10.1 seconds in, the timer has run out and the loss shows the lost colour.
		Engine.Frames (2.5f);
		Assert.Contains ("analytics Lost At 0", output.ToString ());
		Assert.Equal (game.lostColor, game.gameCamera.backgroundColor);
	}

	[Fact]
	public void LossResetsAfterASecond () {
		PlayerPrefs.SetInt ("notFirstLost", 1);
		Load ();
		Insert (true);
		Push (false);
		// One second after the wrong push, the lost colour still shows with the old score; 0.2 s
		// later the game has reset.
		Engine.Frames (1);
		Assert.Equal (game.lostColor, game.gameCamera.backgroundColor);
		Assert.Equal ("1", game.scoreText.text);
		Engine.Frames (0.2f);
		Assert.Equal ("0", game.scoreText.text);
		Assert.Equal (1, Battery ());
		Assert.Equal (Color.white, game.batteryBarImg.color);
		Assert.Contains (game.gameCamera.backgroundColor, game.bgColors);
		Ready ();
		Insert (true);
		Assert.Equal ("1", game.scoreText.text);
	}

	[Fact]
	public void FirstWrongInsertPlaysTheSwipeTutorial () {
		Load ();
		Push (false);
		Engine.Frames (0.2f);
		Assert.Equal ("LOST!", game.scoreText.text);
		Assert.Equal (Color.red, game.scoreText.color);
		Engine.Frames (1.8f);
		Assert.True (game.usbSymbolArrow.activeInHierarchy && game.handSwipeTutorial.activeInHierarchy);
		Touch (200, 0);
		Engine.Frames (0.5f);
		Assert.True (game.usbAnimation.StateOk ());
		Engine.Frames (1);
		Assert.False (game.usbSymbolArrow.activeInHierarchy || game.handSwipeTutorial.activeInHierarchy);
		Assert.Contains ("analytics Lost At 0", output.ToString ());
		Assert.DoesNotContain ("leaderboard", output.ToString ());
		// The first loss saved notFirstLost, so the same wrong push now shows 0 rather than LOST!
		// and reports to the leaderboard.
		Load ();
		Push (false);
		Engine.Frames (0.2f);
		Assert.Equal ("0", game.scoreText.text);
		Assert.Contains ("leaderboard", output.ToString ());
	}

	[Fact]
	public void EscapePausesAndExitQuits () {
		Load ();
		Touch (200, 0);
		Engine.Press (KeyCode.Escape);
		Engine.Frame ();
		var battery = Battery ();
		// While the exit panel is open, the bar does not drain.
		Engine.Frames (2);
		Assert.True (game.panelExit.activeInHierarchy);
		Assert.Equal (battery, Battery ());
		Engine.Press (KeyCode.Escape);
		Engine.Frames (0.5f);
		Assert.False (game.panelExit.activeInHierarchy);
		Assert.True (Battery () < battery);
		Engine.Press (KeyCode.Escape);
		Engine.Frame ();
		game.ExitNo ();
		Assert.False (game.panelExit.activeInHierarchy);
		Assert.False (Engine.quitCalled);
		game.ExitYes ();
		Assert.True (Engine.quitCalled);
	}

	[Fact]
	public void SoundChoiceIsKept () {
		Load ();
		game.OnClickSound ();
		// Reloading keeps the sound choice, which Start reads back from PlayerPrefs.
		Load ();
		Assert.Same (game.soundsOff, game.soundsButtonImage.sprite);
		Assert.Equal (0, AudioListener.volume);
		game.OnClickSound ();
		Assert.Same (game.soundsOn, game.soundsButtonImage.sprite);
		Assert.Equal (1, game.GetComponent<AudioSource> ().volume);
	}

	[Fact]
	public void OptionsToggleMenuAndScore () {
		Load ();
		game.OnClickOptions ();
		Assert.False (game.mainStuff.gameObject.activeInHierarchy);
		Assert.True (game.scoreText.gameObject.activeInHierarchy);
		game.OnClickOptions ();
		Assert.True (game.mainStuff.gameObject.activeInHierarchy);
		Assert.False (game.scoreText.gameObject.activeInHierarchy);
	}

	[Fact]
	public void HowToPlayShowsTheTutorialUntilASwipe () {
		Load ();
		game.OnClickHowToPlay ();
		Assert.True (game.tutorialStuff.activeInHierarchy);
		Assert.False (game.mainStuff.gameObject.activeInHierarchy);
		Touch (200, 0);
		Assert.False (game.tutorialStuff.activeInHierarchy);
	}

	[Fact]
	public void ReviewOpensTheRateDialog () {
		Load ();
		game.OnClickReview ();
		Assert.Contains ("analytics Click Review\ndialog Rate Us: Leave a feedback! market://details", output.ToString ());
	}

	[Fact]
	public void LeaderboardShowsTheReportedBest () {
		PlayerPrefs.SetInt ("highScore", 50);
		PlayerPrefs.SetInt ("notFirstLost", 1);
		Load ();
		Insert (false);
		game.OnClickShowLeaderboars ();
		Assert.Contains ("leaderboard best 50", output.ToString ());
	}

	[Fact]
	public void LinksOpenTheirAddresses () {
		Load ();
		game.OnClickMoreGames ();
		game.OnClickFacebook ();
		game.OnClickTwitter ();
		var text = output.ToString ();
		Assert.Contains ("analytics Click More Games\nopen http://www.studio.example/moregames/", text);
		Assert.Contains ("analytics Click Facebook\nopen http://facebook.com/", text);
		Assert.Contains ("analytics Click Twitter\nopen http://www.twitter.com/", text);
	}

	[Fact]
	public void FacebookLoadsTheIOSImplementation () {
		FB.CompiledFacebookLoader.loaded = null;
		Load ();
		Assert.IsType<FB.IOSFacebook> (FB.CompiledFacebookLoader.loaded);
	}

	// The bar's drain over one second after a new plug is ready gives the timer's length.
	float MaxTime () {
		Engine.Frames (1);
		// If the bar falls from 1 to 0.9 in that second, the timer is 1 / 0.1 = 10 seconds long.
		return 1 / (1 - Battery ());
	}

	[Fact]
	public void TimerShortensWithEachInsertDownToItsFloor () {
		Load ();
		Insert (true);
		Assert.Equal (10, MaxTime (), 1);
		Insert (true);
		Assert.Equal (3, MaxTime (), 2);
		Insert (true);
		Assert.Equal (2.94, MaxTime (), 2);
		// With the three above, this makes 45 inserts, after which the timer sits at 1.3 seconds.
		for (int i = 0; i < 42; i++) {
			Insert (true);
		}
		Assert.Equal (1.3, MaxTime (), 2);
	}

	[Fact]
	public void InterstitialOnEveryFifthLoss () {
		PlayerPrefs.SetInt ("notFirstLost", 1);
		Load ();
		for (int i = 0; i < 4; i++) {
			Insert (false);
		}
		Assert.DoesNotContain ("interstitial", output.ToString ());
		// The fifth loss is the first to show an interstitial.
		Insert (false);
		Assert.Contains ("interstitial", output.ToString ());
	}

	[Fact]
	public void SwipeDirectionsAtTheirEdges () {
		Load ();
		// A swipe of (200, 150) still counts as right and turns the plug, and (200, -50) turns it
		// back. (200, -200) changes nothing, and (150, 200) inserts at once.
		Touch (200, 150);
		Ready ();
		Assert.False (game.usbAnimation.StateOk ());
		Touch (200, -50);
		Ready ();
		Assert.True (game.usbAnimation.StateOk ());
		Touch (200, -200);
		Ready ();
		Assert.True (game.usbAnimation.StateOk ());
		Touch (150, 200);
		Assert.True (game.usbAnimation.IsInserted ());
	}

	[Fact]
	public void SwipesIgnoredDuringTheLossDelay () {
		Load ();
		Touch (200, 0);
		// 10.1 seconds let the ten-second timer run out, so these swipes land in the pause after
		// the loss and change nothing.
		Engine.Frames (10.1f);
		Touch (200, 0);
		Touch (0, 200);
		Assert.False (game.usbAnimation.StateOk () || game.usbAnimation.IsInserted ());
	}
}
