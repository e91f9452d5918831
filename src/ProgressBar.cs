/*
 * Fills a gauge image to a fraction and sets its caption text in the same call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
	[SerializeField]
	private Image _gauge;

	[SerializeField]
	private Text _text;

	public void UpdateProgressBar(float fillAmount, string text)
	{
		_gauge.fillAmount = fillAmount;
		_text.text = text;
	}
}
