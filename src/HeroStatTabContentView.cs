/*
 * Shows the hero in the skin in use, together with a rewarded-ad button that grants a random
 * number of diamonds and then goes on cooldown. OnEnable applies the skin's animator, sprite,
 * scale and position, refreshes the button and, if a cooldown remains, polls once a second until
 * it ends. A click skips the ad when Data.AdSkip is set and otherwise shows it. The reward is
 * granted through Data, and dismissing the reward popup restarts polling, plays a diamond fly
 * effect and reports the amount to the Init callback.
 */
using UnityEngine;
using System.Collections;

public class HeroStatTabContentView : MonoBehaviour
{
	[SerializeField] Animator _heroAnimator;
	[SerializeField] UnityEngine.UI.Button _adBtn;
	[SerializeField] GameObject _adDim;
    [SerializeField] GameObject _adCooltimeObj;
    [SerializeField] UnityEngine.UI.Text _adCooltimeLabel;
	[SerializeField] Transform _diaRewardAniStartTr;

	Vector3 mDiaRewardAniFinishPos;
	System.Action<int> m_OnAdRewardReceive;

	//	---------------------------------

	public void Init(Vector3 diaRewardAniFinishPos, System.Action<int> onAdRewardReceive)
	{
		mDiaRewardAniFinishPos = diaRewardAniFinishPos;
		m_OnAdRewardReceive = onAdRewardReceive;
	}

	//	---------------------------------

	void OnEnable()
	{
		_heroAnimator.runtimeAnimatorController = SkinInfo.GetHeroSkinUIAnimator(Data.InUseSkinId);
		// Turning the object off and on again makes the Animator start fresh with the new
		// controller.
		_heroAnimator.gameObject.SetActive(false);
		_heroAnimator.gameObject.SetActive(true);
		_heroAnimator.GetComponent<UnityEngine.UI.Image>().sprite = SkinInfo.GetSkinIcon(Data.InUseSkinId);

		SkinInfo info = Const.FindSkinInfo(Data.InUseSkinId);
		if (info != null)
		{
            _heroAnimator.transform.localScale = info.ui_scale;
            _heroAnimator.transform.localPosition = info.ui_pos;
		}

		bool cooltimeRemained;
        UpdateAdButton(out cooltimeRemained);

		if (cooltimeRemained)
			StartCoroutine(CoUpdateAdButton());
	}

    void UpdateAdButton(out bool cooltimeRemained)
    {
		// Starts from disabled with both overlays hidden; each branch below then turns on only
		// what applies.
		_adBtn.interactable = false;
		_adCooltimeObj.SetActive(false);
		_adDim.SetActive(false);

        bool adReady = Data.AdSkip || UnityAdsMgr.IsReady("diamond");
        long remainCooltime = Util.GetRemainCooltime(Data.LastDiamondAdWatchTime, Const.Ads.cooltime_diamond);
        cooltimeRemained = remainCooltime > 0;

        // There are three states: ready with no cooldown enables the button, a remaining cooldown
        // shows the dim and a timer (90 seconds shows as "01 : 30"), and an ad that is not ready
        // shows the dim only.
        if (adReady && remainCooltime <= 0)
        {
			_adBtn.interactable = true;
        }
        else if (remainCooltime > 0)
        {
            long min = remainCooltime / 60;
            long sec = remainCooltime % 60;
            _adCooltimeLabel.text = string.Format("{0:D2} : {1:D2}", min, sec);

			_adCooltimeObj.SetActive(true);
			_adDim.SetActive(true);
		}
        else
        {
			_adDim.SetActive(true);
		}
    }

	IEnumerator CoUpdateAdButton()
	{
		bool cooltimeRemained;

		// The do-while always refreshes at least once, so the pass after the cooldown reaches 0
		// hides the timer before the loop stops.
		do
		{
            UpdateAdButton(out cooltimeRemained);

            yield return JS.YieldInstructionCache.WaitForSeconds(1f);
        }
        while (cooltimeRemained);
	}

	//	=============================================================

	public void OnAdBtnClicked()
	{
        if (Data.AdSkip)
            OnAdFinished();
        else
        {
            UnityAdsMgr.ShowAd("diamond", () =>
            {
                int rewardDia = OnAdFinished();
                AnalyticsMgr.OnAdFinished("diamond", rewardDia);
            });
        }
	}

	int OnAdFinished()
	{
		// The amount is rolled before Data is asked to grant it, and this rolled value is what
		// gets returned.
		int rewardDiamond = Const.Ads.GetRandomRewardDiamond();

		if (Data.OnReceiveAdDiamond(rewardDiamond))
		{
			CommonPopup.OpenForDiamondAdReward(
				Lang.Get("hero_diamond_ad_reward_popup_msg"), rewardDiamond.ToString(),
				() =>
                {
					// Restarts the one-second refresh of the button once the reward popup's
					// callback runs.
					StartCoroutine(CoUpdateAdButton());

					JS.Singleton<FlyEffectCreator>.Inst.ShowReward(
						WealthType.dia, _diaRewardAniStartTr.position, mDiaRewardAniFinishPos, rewardDiamond, Const.Animation.FlyEffectDurationMin, Const.Animation.FlyEffectDurationMax, Const.Animation.DiamondAdFlyEffectDelay,
						false);

					if (m_OnAdRewardReceive != null)
						m_OnAdRewardReceive(rewardDiamond);
				});
        }

		return rewardDiamond;
	}
}
