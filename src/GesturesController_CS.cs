/*
 * Turns EasyTouch gestures into GameController_CS calls: a tap goes to Tap, and each finished
 * swipe is sorted by direction. The handlers are added in OnEnable and removed in OnDisable and
 * OnDestroy.
 */
using UnityEngine;
public class GesturesController_CS : MonoBehaviour {
	public GameController_CS gameController;
	private float xStart;
	private float yStart;

	void OnEnable( ) {
		EasyTouch.On_SwipeStart += On_SwipeStart;
		EasyTouch.On_Swipe += On_Swipe;
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
		EasyTouch.On_SimpleTap += HandleOn_SimpleTap;
	}

	void OnDisable( ) {
		UnsubscribeEvent( );
	}

	void OnDestroy( ) {
		UnsubscribeEvent( );	
	}
	
	void UnsubscribeEvent() {	
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
		EasyTouch.On_SimpleTap -= HandleOn_SimpleTap;
	}

	// Simple tap
	void HandleOn_SimpleTap (Gesture gesture){
		gameController.Tap ();
	}

	// Swipe
	void On_SwipeStart( Gesture gesture ){
	}

	void On_Swipe( Gesture gesture ){
	}

	void On_SwipeEnd( Gesture gesture ){
		float swipeX = gesture.swipeVector.normalized.x;
		float swipeY = gesture.swipeVector.normalized.y;
		// A swipe counts as horizontal when |x| > y and it points no more than half downward. For
		// example, (0.6, -0.8) fails the second test and, with y negative, triggers nothing.
		if (Mathf.Abs (swipeX) > swipeY && swipeY >= -0.5f) {
			if (swipeX > 0) {
				gameController.SwipeR ();
			}

			if (swipeX < 0) {
				gameController.SwipeL ();
			}
		} 
		else {
			if (swipeY > 0) {
				gameController.SwipeUp ();
			}
		}
	}

}
