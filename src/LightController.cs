/*
 * Flickers and shakes the Light on this GameObject forever. Each loop picks one of five durations,
 * then over that time tweens the intensity to a random value between 4 and 4.1 and shakes the
 * position.
 */
#pragma warning disable 0162

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using JS;

public class LightController : MonoBehaviour {
	private Light mLight;

	private Transform mTr;

	private readonly float[] delays = { 0.4f, 0.5f, 0.6f, 0.7f, 0.8f };

	void Start() {
		mLight = GetComponent<Light> ();
		mTr = transform;
		
		StartCoroutine (lightLooping ());
	}

	void OnDestroy() {
		StopCoroutine(lightLooping());
	}
	
	IEnumerator lightLooping() {
		while(true) {
			// 랜덤한 시간 동안 빛나기와 진동 수행
			float delay = delays[UnityEngine.Random.Range(0, delays.Length)];

			mLight.DOIntensity (UnityEngine.Random.Range (4f, 4.1f), delay);
			// Strength 0.05, vibrato 10 and randomness 90, with no snapping and a fade-out at the
			// end.
			mTr.DOShakePosition (delay, 50 * 0.001f, 10, 90f, false, true);
			
			// Waiting the same delay lets each loop start as its tweens finish.
			yield return YieldInstructionCache.WaitForSeconds(delay);
		}
	}
}
