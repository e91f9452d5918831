/*
 * Drives the boot loading screen. On Start it logs an app-start event and loads the Main scene
 * asynchronously. Each frame it shows the load progress as a bar and a percentage until the load
 * completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadUIMgr : MonoBehaviour
{
	[SerializeField]
	private ProgressBar _progress;

	[SerializeField]
	private UnityEngine.UI.Text _text;

	private void Awake()
	{
	}

	private void Start()
	{
		AnalyticsMgr.CustomEvent("app_start");
		string sceneName = Util.SceneType.Main.ToString();
		StartCoroutine(LoadScene(sceneName));
	}

	private IEnumerator LoadScene(string sceneName)
	{
		UpdateUI(0f);
		AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneName);
		float maxProgress = 0f;
		// The UI updates only when progress rises. Unity's async progress stops at 0.9 before
		// scene activation, so reaching 0.9 is shown as 100%.
		while (!asyncOperation.isDone)
		{
			float progress = asyncOperation.progress;
			if (progress > maxProgress)
			{
				maxProgress = progress;
				UpdateUI(progress);
				if (progress >= 0.9f)
				{
					UpdateUI(1f);
				}
			}
			yield return null;
		}
	}

	private void UpdateUI(float progress)
	{
		// "F0" rounds to whole percent; 0.45 shows "45%".
		_progress.UpdateProgressBar(progress, $"{progress * 100f:F0}%");
	}

	private IEnumerator OnSceneLoadingComplete(AsyncOperation asyncOperation)
	{
		asyncOperation.allowSceneActivation = true;
		yield break;
	}
}
