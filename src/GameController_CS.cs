/*
 * Runs a timed game in which the player turns a USB plug with left and right swipes and pushes it
 * in with an up swipe before a battery timer runs out. Gesture input calls SwipeL, SwipeR and
 * SwipeUp. These drive usbAnimation and use Invoke to schedule InsertedOn or InsertedOff for when
 * the insertion animation ends. Those lead to Next or to Lost, and Lost schedules Reset. Update
 * drains timerCounter and draws it as the battery bar. Score, best score, the sound setting and
 * the first-loss flag are kept in PlayerPrefs, and each Invoke string must match a method name
 * exactly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameController_CS : MonoBehaviour {
	public UsbAnimation_CS usbAnimation;	
	public Image batteryBarImg;
	private bool toPlay;
	private bool readyToPlay;
	private float maxTime;
	private float timerCounter;
	/// <summary>
	/// Start multiplies the animation and delay timings by this once; at 1 they keep the values
	/// written here.
	/// </summary>
	private float generalSpeed = 1;
	private float animInsertionSpeed = 0.1f;
	private float nextUsbPenDelay = 0.2f;
	private float nextUsbPenDelayLost = 1f;
	private float rotationAnimSpeed = 0.025f;
	private float nextAnimSpeed = 0.2f;
	/// <summary>
	/// Round timer: 10 s for the first two insertions, then 3 s, shrinking by timeMultip after each
	/// insertion down to minTime.
	/// </summary>
	private float maxTimeStartEasy = 10f;
	private float maxTimeStartNormal = 3;
	private float maxTimeStart = 3;
	private float minTime = 1.3f;
	private float timeMultip = 0.98f;
	private int nextTarget;
	private int correctInsertions;
	private int highScore;
	public Camera gameCamera;
	public Color deafultColor;
	public Color[] bgColors;
	public Color lostColor;
	public Text scoreText;
	public Text highScoreText;
	public RectTransform mainStuff;
	public GameObject tutorialStuff;
	private bool notFirst;
	private bool help;
	private bool lost;
	public Image soundsButtonImage;
	public Sprite soundsOn;
	public Sprite soundsOff;
	private bool sounds;
	/// <summary>
	/// An interstitial ad is shown on every fifth loss.
	/// </summary>
	private int adsCounterTarget = 5;
	private int adsCounter;
	public GameObject buttonReview;
	public GameObject buttonMoreGames;
	public AudioClip clipRotate;
	public AudioClip clipPlugOk;
	public AudioClip clipPlugBad;
	public AudioClip clipTimeElapsed;
	public AudioClip clipRight;
	private bool waitForTutorial;
	private float tutorialTime = 2f;
	private bool firstStart;
	private int mainAfterFirstStart = 5;
	private int mainAfterFirstStartCounter;
	private bool notFirstLost;
	public GameObject buttonOptions;
	public GameObject handSwipeTutorial;
	public GameObject usbSymbolArrow;
	private bool tutorialRunning;
	private Color scoreTextColor;
	private bool pause;
	public GameObject panelExit;
	public Image exitBg;

	void Start () {
		Application.targetFrameRate = 60;
		// These values are scaled before they are passed to usbAnimation below, so the animation
		// gets the final speeds.
		animInsertionSpeed = animInsertionSpeed * generalSpeed;
		nextUsbPenDelay = nextUsbPenDelay * generalSpeed;
		rotationAnimSpeed = rotationAnimSpeed * generalSpeed;
		nextAnimSpeed = nextAnimSpeed * generalSpeed;
		// Hands usbAnimation a back-reference so it can reach this controller.
		usbAnimation.gameController = this;
		usbAnimation.SetRotationAnimSpeed(rotationAnimSpeed);
		usbAnimation.SetNextAnimSpeed(nextAnimSpeed);
		usbAnimation.SetStateOk();
		maxTime = maxTimeStartEasy;
		timerCounter = maxTime;
		nextTarget = 1;
		correctInsertions = 0;
		highScore = 0;
		scoreTextColor = scoreText.color;
		// Picks a random background colour from bgColors, and the exit panel uses the same colour;
		// bgColors must not be empty.
		deafultColor = bgColors[UnityEngine.Random.Range(0, bgColors.Length)];
		gameCamera.backgroundColor = deafultColor;
		exitBg.color = deafultColor;
		readyToPlay = true;
		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts with best
		// score 0 and without the first-loss flag.
		highScore = PlayerPrefs.GetInt("highScore");
		int iNotFirstLost = PlayerPrefs.GetInt ("notFirstLost");
		if (iNotFirstLost > 0) {
			notFirstLost = true;
		} else {
			notFirstLost = false;
		}
		// A missing key reads as 0, so a fresh install counts as a first start; nothing ever writes
		// "firstStart".
		int iFirstStart = PlayerPrefs.GetInt ("firstStart");
		if (iFirstStart == 0) {
			firstStart = true;
		} else {
			firstStart = false;
		}
		SetScore ();
		int iSounds = PlayerPrefs.GetInt ("sounds");
		// The stored flag is inverted: 0 means sound on, so a missing key leaves sound on.
		if (iSounds == 0) {
			sounds = true;
			soundsButtonImage.sprite = soundsOn;
			AudioListener.volume = 1;
			GetComponent<AudioSource> ().volume = 1;
		} else {
			sounds = false;
			soundsButtonImage.sprite = soundsOff;
			AudioListener.volume = 0;
			GetComponent<AudioSource> ().volume = 0;
		}
		GoogleAnalytics_CS.Instance.LogScreen ("Game Started");
	}

	/// <summary>
	/// A timeScale of 0 stops Time.deltaTime and delays Invoke calls, so the round timer and
	/// pending callbacks freeze until ExitNo or ExitYes sets it back to 1.
	/// </summary>
	void PauseOn(){
		panelExit.SetActive (true);
		Time.timeScale = 0;
	}

	public void ExitYes(){
		Time.timeScale = 1;
		Application.Quit	();
	}

	public void ExitNo(){
		panelExit.SetActive (false);
		Time.timeScale = 1;
	}

	void Update () {

		// Escape toggles the exit panel: it closes the panel if it is open and pauses otherwise.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (panelExit.activeInHierarchy) {
				ExitNo ();
			} else {
				PauseOn ();
			}
		}

		// toPlay becomes true on the first accepted swipe; the menu is hidden and the match is
		// logged only on the frame it is still active.
		if (toPlay) {
			if (mainStuff.gameObject.activeInHierarchy) {
				mainStuff.gameObject.SetActive (false);
				GoogleAnalytics_CS.Instance.LogScreen ("Match Started");
			}
			if (help) {
				help = false;
				tutorialStuff.SetActive (false);
			}
			// The timer drains only while the plug is out, so the insertion animation does not use
			// up time.
			if (!usbAnimation.IsInserted ()) {
				timerCounter = timerCounter - Time.deltaTime;
				// The timer is clamped at zero, and Lost clears toPlay, so this branch fires once
				// per loss.
				if (timerCounter <= 0) {
					timerCounter = 0;
					AudioSource.PlayClipAtPoint (clipPlugBad, transform.position);
					Invoke ("PlayClipWrong", 0.1f);
					Lost ();
				} else {

				}
			}
			float batteryBarTarget = 0;
			if (timerCounter > 0) {
				// The bar width is the fraction of time left: 0.75 s of 3 s gives 0.25, which is
				// already drawn red.
				batteryBarTarget = timerCounter / maxTime;
			}
			batteryBarImg.rectTransform.localScale = new Vector3(batteryBarTarget, 1, 1);
			if (batteryBarTarget <= 0.25f) {
				batteryBarImg.color = Color.red;
			} else {
				batteryBarImg.color = Color.white;
			}

			// The options button is hidden during play and shown again whenever play is stopped.
			if (buttonOptions.activeInHierarchy) {
				buttonOptions.SetActive (false);
			} else {
				
			}
		} else {
			if (buttonOptions.activeInHierarchy) {
				
			} else {
				buttonOptions.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Flips sound on or off, updates the icon and both volumes, and saves right away so the
	/// setting survives a restart.
	/// </summary>
	public void OnClickSound(){
		if (sounds) {
			sounds = false;
			soundsButtonImage.sprite = soundsOff;
			PlayerPrefs.SetInt ("sounds", 1);
			AudioListener.volume = 0;
			GetComponent<AudioSource> ().volume = 0;
		} else {
			sounds = true;
			soundsButtonImage.sprite = soundsOn;
			PlayerPrefs.SetInt ("sounds", 0);
			AudioListener.volume = 1;
			GetComponent<AudioSource> ().volume = 1;
		}
		PlayerPrefs.Save ();
	}

	public void SetScore(){
		// Adding the int to string.Empty turns it into its decimal text.
		scoreText.text = string.Empty+correctInsertions;
		highScoreText.text = "Best: "+highScore;
	}

	public void SetMainOn(){
		lost = false;
	}

	/// <summary>
	/// A tap does the same as a right swipe.
	/// </summary>
	public void Tap(){
		SwipeR ();


	}

	public void SwipeL(){
		// A rotation is ignored while the swipe tutorial runs, between Lost and Reset (readyToPlay
		// is false), or while usbAnimation is busy.
		if (!tutorialRunning) {
			scoreText.gameObject.SetActive (true);
			notFirst = true;
			if (notFirst) {
				if (readyToPlay && usbAnimation.IsReady ()) {
					tutorialStuff.SetActive (false);
					toPlay = true;
					usbAnimation.RotateL ();
					AudioSource.PlayClipAtPoint (clipRotate, transform.position);
				} else {

				}
			}
		} else {
			
		}
	}

	/// <summary>
	/// Same as SwipeL but turns the plug the other way.
	/// </summary>
	public void SwipeR(){
		if (!tutorialRunning) {
			scoreText.gameObject.SetActive (true);
			notFirst = true;
			if (notFirst) {
				if (readyToPlay && usbAnimation.IsReady ()) {
					tutorialStuff.SetActive (false);
					toPlay = true;
					usbAnimation.RotateR ();
					AudioSource.PlayClipAtPoint (clipRotate, transform.position);
				} else {

				}
			}
		} else {
			
		}
	}

	/// <summary>
	/// Shows the tutorial panel and clears waitForTutorial after tutorialTime (2 s).
	/// </summary>
	void SetTutorial(){
		mainStuff.gameObject.SetActive (false);
		tutorialStuff.SetActive (true);
		notFirst = true;
		waitForTutorial = true;
		Invoke ("SetTutorialOff", tutorialTime);
		PlayerPrefs.SetInt("notFirst",1);
	}

	void SetTutorialOff(){
		waitForTutorial = false;
	}

	public void SwipeUp(){
		if (!tutorialRunning) {
			scoreText.gameObject.SetActive (true);
			// An insertion also needs lost to be false. StateOk decides whether the insert is
			// right or wrong, and the matching callback waits animInsertionSpeed (0.1 s) so it
			// runs as the animation ends.
			if (readyToPlay && usbAnimation.IsReady () && !lost) {
				tutorialStuff.SetActive (false);
				toPlay = true;
				if (usbAnimation.StateOk ()) {
					usbAnimation.InsertTrue (animInsertionSpeed);
					Invoke ("InsertedOn", animInsertionSpeed);
					
				} else {
					usbAnimation.InsertFalse (animInsertionSpeed);
					Invoke ("InsertedOff", animInsertionSpeed);
				}
			} else {
			}
		}
	}

	void PlayClipRight(){
		AudioSource.PlayClipAtPoint (clipRight, transform.position);
	}

	void PlayClipWrong(){
		AudioSource.PlayClipAtPoint (clipTimeElapsed, transform.position);

	}

	void InsertedOn(){
		// Does nothing if a loss was recorded before this delayed call ran.
		if (!lost) {
			correctInsertions++;
			AudioSource.PlayClipAtPoint (clipPlugOk, transform.position);
			Invoke ("PlayClipRight", 0.1f);
			// The best score is saved and animated as soon as the run passes it, not only at the
			// loss.
			if (correctInsertions > highScore) {
				highScore = correctInsertions;
				PlayerPrefs.SetInt ("highScore", highScore);
				PlayerPrefs.Save ();
				highScoreText.rectTransform.DOPunchScale (new Vector3 (0.35f, 0.35f, 0), 0.25f, 5, 1);
			}
			SetScore ();
			// Example: insertions 1 and 2 keep the 10 s easy time. Insertion 2 sets 3 s, insertion
			// 3 gives 2.94 s, insertion 4 gives about 2.88 s, and so on. Around the 44th insertion
			// the value would drop below 1.3 s, so it is clamped there.
			if (correctInsertions < 2) {

			} else {
				if (correctInsertions == 2) {
					maxTimeStart = maxTimeStartNormal;
					maxTime = maxTimeStart;
				} else {
					if (maxTime >= minTime) {
						maxTime = maxTime * timeMultip;
						if (maxTime < minTime) {
							maxTime = minTime;
						}
					}
				}
			}
			// The timer is refilled with the new maxTime, and the next plug appears after
			// nextUsbPenDelay (0.2 s).
			timerCounter = maxTime;
			Invoke ("Next", nextUsbPenDelay);

		} else {
			
		}
	}

	void InsertedOff(){
		AudioSource.PlayClipAtPoint (clipPlugBad, transform.position);
		Invoke ("PlayClipWrong", 0.1f);

		// On the first wrong insertion ever, the player sees the swipe tutorial before the loss.
		// Every later wrong insertion starts the leaderboards and loses at once.
		if (!lost) {
			if (notFirstLost) {
				Leaderboard_CS.Instance.StartLeaderboards ();
				Lost ();
			} else {
				FirstLost ();
			}
		} else {
			
		}


	}

	void FirstLost(){
		notFirstLost = true;
		// The flag is saved at once, so the swipe tutorial is shown only once per install.
		PlayerPrefs.SetInt ("notFirstLost", 1);
		PlayerPrefs.Save ();
		SwipeTutorial ();
	}

	/// <summary>
	/// Starts a timed chain: after 0.6 s the arrow appears, 1 s later the hand appears, 0.5 s after
	/// that the plug turns, and 1 s later EndSwipeTutorial calls Lost. tutorialRunning blocks all
	/// swipes during this.
	/// </summary>
	void SwipeTutorial(){
		tutorialRunning = true;
		gameCamera.backgroundColor = lostColor;
		scoreText.text = "LOST!";
		scoreText.color = Color.red;
		Invoke ("SwipeTutorial_0", 0.6f);
	}

	void SwipeTutorial_0(){
		usbSymbolArrow.SetActive (true);
		usbSymbolArrow.transform.DOPunchScale (new Vector3 (1, 1, 1), 0.5f, 10, 1);
		Invoke ("SwipeTutorial_1", 1);
	}

	void SwipeTutorial_1(){
		handSwipeTutorial.SetActive (true);
		// The hand starts at local x -1.13 and slides to 1.13 over 0.8 s.
		handSwipeTutorial.transform.localPosition = new Vector3 (-1.13f, handSwipeTutorial.transform.localPosition.y, handSwipeTutorial.transform.localPosition.z);
		handSwipeTutorial.transform.DOLocalMoveX (1.13f, 0.8f);
		Invoke ("SwipeTutorial_2", 0.5f);	
	}

	void SwipeTutorial_2(){
		usbAnimation.RotateTutorial ();
		Invoke ("EndSwipeTutorial", 1);	
	}

	void EndSwipeTutorial(){
		handSwipeTutorial.SetActive (false);
		usbSymbolArrow.SetActive (false);
		tutorialRunning = false;
		Lost ();
	}

	void Lost(){

		GoogleAnalytics_CS.Instance.LogScreen ("Lost At " + correctInsertions);

		// Stops play. readyToPlay stays false until Reset runs nextUsbPenDelayLost (1 s) later;
		// that delay is not scaled by generalSpeed.
		toPlay = false;
		readyToPlay = false;
		lost = true;
		if (correctInsertions > highScore) {
			highScore = correctInsertions;
			highScoreText.rectTransform.DOPunchScale(new Vector3(0.25f, 0.25f, 0), 0.25f, 5, 1);
			PlayerPrefs.SetInt("highScore", highScore);
			PlayerPrefs.Save();
		}
		// The score goes back to zero here, but the display keeps the "LOST!" text until Reset
		// calls SetScore.
		correctInsertions = 0;
		gameCamera.backgroundColor = lostColor;
		// A new background colour is chosen now; the camera shows lostColor until Reset switches
		// to it.
		deafultColor = bgColors[UnityEngine.Random.Range(0, bgColors.Length)];
		exitBg.color = deafultColor;
		Invoke("Reset", nextUsbPenDelayLost);
		// The ad counter is not saved, so it counts losses only within the current session.
		adsCounter++;
		if (adsCounter >= adsCounterTarget) {
			adsCounter = 0;
			GoogleAds_CS.Instance.ShowInterstitial ();
		}
	}

	void AfterLost(){
	}

	public bool IsLost(){
		return lost;
	}

	void Next(){
		tutorialStuff.SetActive (false); 
		usbAnimation.Next ();
	}

	void Reset(){
		// Puts the round back on the 10 s easy timer with a full white bar. lost stays true here,
		// and SwipeUp refuses to insert until SetMainOn clears it.
		readyToPlay = true;
		gameCamera.backgroundColor = deafultColor;
		exitBg.color = deafultColor;
		maxTime = maxTimeStartEasy;
		timerCounter = maxTime;
		scoreText.color = scoreTextColor;
		SetScore ();
		batteryBarImg.rectTransform.localScale = new Vector3(1, 1, 1);
		batteryBarImg.color = Color.white;
		tutorialStuff.SetActive (false); 
		usbAnimation.NextLost ();
	}

	public void OnClickMoreGames(){
		GoogleAnalytics_CS.Instance.LogScreen ("Click More Games");
		Application.OpenURL ("http://www.studio.example/moregames/?c=NPLXXX&os=and&tiny=1");
	}

	public void OnClickHowToPlay(){
		SetTutorial ();
		GoogleAnalytics_CS.Instance.LogScreen ("Click Tutorial");
	}

	public void OnClickReview(){
		GoogleAnalytics_CS.Instance.LogScreen ("Click Review");
		// Shows an Android rate popup pointing at the store page; OnRatePopUpCloseAndroid gets the
		// result.
		string ANDROID_URL = "market://details?id=com.example.unplugged";
		var popup = AndroidRateUsPopUp.Create("Rate Us", "Leave a feedback!", ANDROID_URL);
		popup.ActionComplete += OnRatePopUpCloseAndroid;
	}

	void OnRatePopUpCloseIOS(IOSDialogResult result){
		switch (result) {
		case IOSDialogResult.RATED:
			break;
		case IOSDialogResult.REMIND:
			break;
		case IOSDialogResult.DECLINED:
			break;
		}
	}

	void OnRatePopUpCloseAndroid(AndroidDialogResult result){
		switch (result) {
		case AndroidDialogResult.RATED:
			break;
		case AndroidDialogResult.REMIND:
			break;
		case AndroidDialogResult.DECLINED:
			break;
		}
	}

	public void OnClickShowLeaderboars(){
		Leaderboard_CS.Instance.ShowLeaderboard ();
	}

	public void OnClickFacebook(){
		GoogleAnalytics_CS.Instance.LogScreen ("Click Facebook");
		Application.OpenURL ("http://facebook.com/examplestudio");
	}

	public void OnClickTwitter(){
		GoogleAnalytics_CS.Instance.LogScreen ("Click Twitter");
		Application.OpenURL ("http://www.twitter.com/examplestudio");
	}

	public void OnClickOptions(){
		// Toggles between the menu and the score: one of the two is shown and the other is hidden.
		if (mainStuff.gameObject.activeInHierarchy) {
			mainStuff.gameObject.SetActive (false);
			scoreText.gameObject.SetActive (true);
		} else {
			mainStuff.gameObject.SetActive (true);
			scoreText.gameObject.SetActive (false);
		}
	}

}
