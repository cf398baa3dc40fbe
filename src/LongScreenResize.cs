/*
 * Shrinks an object once on screens narrower than 9:16, optionally scaling its position too.
 */
using UnityEngine;

public class LongScreenResize : MonoBehaviour {
	public bool ScalePosition;

	// Use this for initialization
	void Awake () {
		float minRatio = 0.5625f;
		float ratio = (float) Screen.width / (float) Screen.height;

		if (ratio < minRatio) {
			// A 1080x2340 screen gives 0.82.
			float scale = ratio / minRatio;
			transform.localScale *= scale;
			if (ScalePosition)
				transform.position *= scale;
		}
	}
}
