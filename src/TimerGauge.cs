/*
 * Shows a timer's progress by setting the gauge image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerGauge : MonoBehaviour
{
	[SerializeField] Image _gauge;

	public void UpdateGauge(float fillAmount)
	{
		_gauge.fillAmount = fillAmount;
	}
}
