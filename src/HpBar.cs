using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
	[SerializeField] Image _gauge;
	[SerializeField] Text _text;

	// Bumped by every update, so a running animation stops touching the bar once a newer value is shown.
	int mUpdateCount = 0;

	public void UpdateHpBar(int hp, int maxHp)
	{
		mUpdateCount++;
		SetHp(hp, maxHp);
	}

	// Runs the shown hp from prevHp to hp over duration.
	public void UpdateHpBarWithAnimation(int prevHp, int hp, int maxHp, float duration)
	{
		int updateCount = ++mUpdateCount;
		SetHp(prevHp, maxHp);

		DOTween.To(() => prevHp, x =>
		{
			if(updateCount == mUpdateCount) SetHp(x, maxHp);
		}, hp, duration);
	}

	public void UpdateGauge(float fillAmount, string text)
	{
		mUpdateCount++;
		_gauge.fillAmount = fillAmount;
		_text.text = text;
	}

	public void SetGaugeColor(Color color)
	{
		_gauge.color = color;
	}

	void SetHp(int hp, int maxHp)
	{
		_gauge.fillAmount = (float)hp / maxHp;
		_text.text = string.Format("{0}/{1}", hp, maxHp);
	}
}
