// Stands in for DOTween: no renderer here, so each tween shows at once as it ends.
using UnityEngine;

namespace DG.Tweening {

	public static class ShortcutExtensions {
		// A punch ends where it began.
		public static void DOPunchScale (this Transform target, Vector3 punch, float duration, int vibrato, float elasticity) {
		}

		public static void DOLocalMoveX (this Transform target, float endValue, float duration) {
			target.localPosition = target.localPosition with { x = endValue };
		}
	}
}
