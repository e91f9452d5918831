using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Its own object is the panel: shown with a message, hidden again a few seconds later.
public class NotiPanel : MonoBehaviour
{
	const float ShowSeconds = 3f;

	[SerializeField] Text _msgText;

	Coroutine mHideCoroutine = null;

	public void Show(string msg)
	{
		gameObject.SetActive(true);
		Lang.SetString(_msgText, msg);

		if(mHideCoroutine != null) StopCoroutine(mHideCoroutine);
		mHideCoroutine = StartCoroutine(CoHide());
	}

	// Counts real time, so a paused or sped-up game shows it just as long.
	IEnumerator CoHide()
	{
		float hideTime = Time.unscaledTime + ShowSeconds;
		while(Time.unscaledTime < hideTime)
		{
			yield return null;
		}

		mHideCoroutine = null;
		gameObject.SetActive(false);
	}
}
