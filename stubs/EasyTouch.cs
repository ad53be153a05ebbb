// Stands in for EasyTouch: turns a touch into a tap or a swipe and raises its events.
using System;
using UnityEngine;

public class Gesture {
	public Vector2 swipeVector;
}

public static class EasyTouch {
	public static event Action<Gesture> On_SwipeStart;
	public static event Action<Gesture> On_Swipe;
	public static event Action<Gesture> On_SwipeEnd;
	public static event Action<Gesture> On_SimpleTap;

	// A touch from one screen point to another; one that hardly moved is a tap.
	public static void Touch (Vector2 from, Vector2 to) {
		var gesture = new Gesture { swipeVector = new Vector2 (to.x - from.x, to.y - from.y) };
		if (gesture.swipeVector.magnitude < 10) {
			On_SimpleTap?.Invoke (gesture);
			return;
		}
		On_SwipeStart?.Invoke (gesture);
		On_Swipe?.Invoke (gesture);
		On_SwipeEnd?.Invoke (gesture);
	}
}
