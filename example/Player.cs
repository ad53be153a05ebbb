/*
 * Plays the scene from standard input. Main loads it and runs one frame so every behaviour's Start
 * has run, then prints the Facebook loader's result and a screen line. After that it reads one
 * command per line until Application.Quit is called or input ends. Each recognised command is
 * followed by half a second of frames and a fresh screen line from Screen, which reads only the
 * controller's fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Does the Unity player's part: loads the scene, runs its frames and plays it from typed commands.
/// </summary>
public static class Player {
	/// <summary>
	/// Commands that call the controller method of the same name.
	/// </summary>
	static string[] buttons = { "OnClickSound", "OnClickOptions", "OnClickHowToPlay", "OnClickReview", "OnClickShowLeaderboars", "OnClickMoreGames", "OnClickFacebook", "OnClickTwitter", "ExitYes", "ExitNo" };

	/// <summary>
	/// Each gesture is a touch from the origin to this point. A tap has zero length, so EasyTouch
	/// reports it as a tap; the others are 200-unit swipes.
	/// </summary>
	static Dictionary<string, Vector2> touches = new Dictionary<string, Vector2> {
		{ "left", new Vector2 (-200, 0) }, { "right", new Vector2 (200, 0) }, { "up", new Vector2 (0, 200) }, { "down", new Vector2 (0, -200) }, { "tap", new Vector2 (0, 0) }
	};

	static void Main () {
		var game = Scene.Load ();
		Engine.Frame ();
		Console.WriteLine ("Facebook: " + FB.CompiledFacebookLoader.loaded.GetType ().Name);
		Console.WriteLine (Screen (game));
		string line;
		while (!Engine.quitCalled && (line = Console.ReadLine ()) != null) {
			var words = line.Trim ().Split (' ');
			if (touches.ContainsKey (words[0])) {
				EasyTouch.Touch (new Vector2 (0, 0), touches[words[0]]);
			} else if (words[0] == "esc") {
				Engine.Press (KeyCode.Escape);
			} else if (words[0] == "wait" && words.Length == 2 && float.TryParse (words[1], out var seconds)) {
				// "wait 2" runs 2 × 60 = 120 frames at the default frame rate. A number that does
				// not parse falls through to the later branches and ends as an unknown command.
				Engine.Frames (seconds);
			} else if (buttons.Contains (words[0])) {
				// GetMethod finds only public methods, and the buttons list limits which names get
				// this far.
				typeof (GameController_CS).GetMethod (words[0]).Invoke (game, null);
			} else {
				Console.WriteLine ("unknown command: " + line);
				// Skips the half second of frames and the screen print.
				continue;
			}
			Engine.Frames (0.5f);
			Console.WriteLine (Screen (game));
		}
		Engine.UnloadAll ();
	}

	// One line of what the screen shows.
	public static string Screen (GameController_CS game) {
		var bar = game.batteryBarImg;
		var background = game.gameCamera.backgroundColor;
		var usb = game.usbAnimation;
		var shown = new[] { ("score", game.scoreText.gameObject), ("menu", game.mainStuff.gameObject), ("tutorial", game.tutorialStuff), ("exit panel", game.panelExit), ("options", game.buttonOptions), ("hand", game.handSwipeTutorial), ("arrow", game.usbSymbolArrow) };
		// The plug's height of 0, 0.5 or 1, doubled, gives index 0, 1 or 2. A background that is
		// neither the lost colour nor in bgColors prints as colour -1.
		return "score " + game.scoreText.text + " | " + game.highScoreText.text
			+ " | battery " + bar.rectTransform.localScale.x.ToString ("0.00") + (bar.color == Color.red ? " red" : " white")
			+ " | background " + (background == game.lostColor ? "lost" : "colour " + Array.IndexOf (game.bgColors, background))
			+ " | plug " + (usb.StateOk () ? "right side up" : "wrong side up") + ", " + new[] { "out", "at the port", "in the port" }[(int)(usb.transform.localPosition.y * 2)]
			+ " | shown: " + string.Join (", ", shown.Where (s => s.Item2.activeInHierarchy).Select (s => s.Item1));
	}
}
