/*
 * Builds the game's scene from nothing. It clears the engine, creates the controller with an
 * AudioSource beside it and fills each of the controller's fields with a new named object or
 * component. It then hides the parts that start unseen and adds the gesture controller, pointed at
 * this game, and the iOS Facebook loader. No frame runs here, so no Start has run when Load
 * returns; the caller runs one.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook;
/// <summary>
/// The game's scene, wired as its inspector would be: art and sound are blank named placeholders.
/// </summary>
public static class Scene {

	public static GameController_CS Load () {
		// Clearing first drops the previous scene's objects and pending invokes, so each reload in
		// the tests starts empty.
		Engine.UnloadAll ();
		var game = new GameObject ("GameController").AddComponent<GameController_CS> ();
		// Sits on the controller's own object, where GetComponent<AudioSource> on the game finds
		// it.
		game.gameObject.AddComponent<AudioSource> ();
		game.usbAnimation = new GameObject ("Usb").AddComponent<UsbAnimation_CS> ();
		game.batteryBarImg = new GameObject ("BatteryBar").AddComponent<Image> ();
		game.gameCamera = new GameObject ("Main Camera").AddComponent<Camera> ();
		// The camera's starting colour is expected to be one of these, and Screen prints its
		// index.
		game.bgColors = new Color[] { new Color (0.2f, 0.6f, 0.9f), new Color (0.3f, 0.8f, 0.4f), new Color (0.9f, 0.6f, 0.2f) };
		game.lostColor = new Color (0.5f, 0.1f, 0.1f);
		game.scoreText = new GameObject ("Score").AddComponent<Text> ();
		game.highScoreText = new GameObject ("HighScore").AddComponent<Text> ();
		// The cast holds because every GameObject here gets a RectTransform as its transform.
		game.mainStuff = (RectTransform)new GameObject ("MainStuff").transform;
		game.tutorialStuff = new GameObject ("Tutorial");
		game.soundsButtonImage = new GameObject ("ButtonSounds").AddComponent<Image> ();
		game.soundsOn = new Sprite { name = "soundsOn" };
		game.soundsOff = new Sprite { name = "soundsOff" };
		game.clipRotate = new AudioClip { name = "rotate" };
		game.clipPlugOk = new AudioClip { name = "plugOk" };
		game.clipPlugBad = new AudioClip { name = "plugBad" };
		game.clipTimeElapsed = new AudioClip { name = "timeElapsed" };
		game.clipRight = new AudioClip { name = "right" };
		game.buttonOptions = new GameObject ("ButtonOptions");
		game.buttonReview = new GameObject ("ButtonReview");
		game.buttonMoreGames = new GameObject ("ButtonMoreGames");
		game.handSwipeTutorial = new GameObject ("HandSwipeTutorial");
		game.usbSymbolArrow = new GameObject ("UsbSymbolArrow");
		game.panelExit = new GameObject ("PanelExit");
		game.exitBg = new GameObject ("ExitBg").AddComponent<Image> ();
		// These start hidden, and Screen lists as shown only what is active.
		foreach (var hidden in new[] { game.scoreText.gameObject, game.tutorialStuff, game.panelExit, game.handSwipeTutorial, game.usbSymbolArrow }) {
			hidden.SetActive (false);
		}
		new GameObject ("Gestures").AddComponent<GesturesController_CS> ().gameController = game;
		new GameObject ("FacebookLoader").AddComponent<IOSFacebookLoader> ();
		return game;
	}
}
