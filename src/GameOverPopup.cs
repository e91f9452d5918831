/*
 * Shows the end-of-run result: a victory or defeat prefab and sound, then either the earned gold,
 * bonus gold and diamonds or a soul tower floor message. The home, retry and next buttons are
 * chosen by mode and outcome. Open stores the base rewards in ObscuredInt fields along with the
 * caller's callbacks, which the button handlers call after stopping the auto-advance timer. In
 * stage mode a reward ad button may appear, and when the ad finishes OnAdFinished grants the extra
 * amounts and animates the labels up. With auto attack on after a stage victory, a timer presses
 * next when it runs out.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using JS;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameOverPopup : Popup
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Transform _resultUiTr;

    [SerializeField]
    private Button _homeBtn;
    [SerializeField]
    private Button _retryBtn;
    [SerializeField]
    private Button _nextBtn;
    [SerializeField]
    private Button _adBtn;

    [SerializeField]
    private Text _goldLabel;
    [SerializeField]
    private Text _diamondLabel;
    [SerializeField]
    private GameObject _rewardPanel;
    [SerializeField]
    private Text _soulTowerText;
    [SerializeField]
    private GameObject _bonusGoldObj;
    [SerializeField]
    private Text _bonusGoldTitle;
    [SerializeField]
    private Text _bonusGoldLabel;

    [SerializeField]
    private TimerGauge _timerGauge;

    private Action m_OnGoToHome;
    private Action m_OnRetry;
    private Action m_OnNext;

    private GameMode mGameMode;
    /// <summary>
    /// Base rewards are kept so OnAdFinished can compute the extra grant from them later.
    /// </summary>
    private ObscuredInt mBaseGold;
    private ObscuredInt mBaseBonusGold;
    private ObscuredInt mBaseDiamond;
    /// <summary>
    /// Set only when the ad button is made visible, so OnAdFinished uses the multiplier that was
    /// checked.
    /// </summary>
    private int mRewardAdMultiplication;
    private GameOverType mGameOverType;

    private Coroutine mTimerCoroutine;

    public void Open(GameMode gameMode, GameOverType gameoverType, int gold, int bonusGold, int diamond, int newClearFloorCount, bool isClearFinalFloor,
        Action onGoToHome, Action onRetry, Action onNext)
    {
        mGameMode = gameMode;
        mGameOverType = gameoverType;
        mBaseGold = gold;
        mBaseBonusGold = bonusGold;
        mBaseDiamond = diamond;
        m_OnGoToHome = onGoToHome;
        m_OnRetry = onRetry;
        m_OnNext = onNext;

        Lang.Set(_title, "reward_popup_title");

        _goldLabel.text = Util.GetWealthString(gold);

        // The bonus gold row is hidden when there is no bonus.
        _bonusGoldObj.SetActive(bonusGold > 0);
        Lang.SetString(_bonusGoldTitle, string.Format("+ {0}", Lang.Get("spec_gold")));
        _bonusGoldLabel.text = Util.GetWealthString(bonusGold);

        _diamondLabel.text = Util.GetWealthString(diamond);
        if (gameMode.Equals(GameMode.Stage) || gameMode.Equals(GameMode.Dungeon))
        {
            _rewardPanel.SetActive(true);
            _soulTowerText.gameObject.SetActive(false);
        }
        else if (gameMode.Equals(GameMode.SoulTower))
        {
            _rewardPanel.SetActive(false);

            _soulTowerText.gameObject.SetActive(true);

            var resultMsg = string.Empty;
            // Soul tower replaces the reward panel with a message giving the count of newly
            // cleared floors, or a fail message when there are none.
            if(newClearFloorCount > 0)
            {
                resultMsg = string.Format(Lang.Get("reward_popup_soultower_new_floor_clear_success_msg"), newClearFloorCount);
            }
            else
            {
                resultMsg = Lang.Get("reward_popup_soultower_new_floor_clear_fail_msg");
            }
            Lang.SetString(_soulTowerText, resultMsg);
        }

        ShowResultUI(gameoverType);
        SetButtons(gameMode, gameoverType, isClearFinalFloor);
        // Ad eligibility is checked against gold plus bonus gold, the same total that OnAdFinished
        // grants.
        UpdateAdButton(true, gold + bonusGold, diamond);

        Controller.Open();

        // 크립토un-safe 방지를 위해 주기적으로 key randomize 호출
        RandomizeObscuredVars();

        if (Data.AutoAttackOn &&
            gameMode.Equals(GameMode.Stage) &&
            gameoverType.Equals(GameOverType.Victory))
        {
            _timerGauge.gameObject.SetActive(true);
            mTimerCoroutine = StartCoroutine(CoUpdateTimerGauge());
        }
        else
        {
            _timerGauge.gameObject.SetActive(false);
            mTimerCoroutine = null;

            // Without the auto-advance timer, the screen may dim again under the system setting.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    void ShowResultUI(GameOverType gameoverType)
    {
        string assetName = string.Empty;
        // Only a placeholder; both switch branches assign the sound.
        SoundType soundType = SoundType.Efx_Victory;
        switch (gameoverType)
        {
            case GameOverType.Victory:
                {
                    assetName = "UI_Victory";
                    soundType = SoundType.Efx_Victory;
                    break;
                }
            default:
                {
                    assetName = "UI_Defeat";
                    soundType = SoundType.Efx_Defeat;
                    break;
                }
        }

        var resource = Rsc.GetPrefab(assetName);
        var resultUi = GameObject.Instantiate<GameObject>(resource);
        resultUi.transform.SetParent(_resultUiTr, false);
        resultUi.transform.localPosition = Vector2.zero;

        SoundMng.instance.StopMusic();
        SoundMng.instance.PlayEfx(soundType);
    }

    /// <summary>
    /// 게임 종료 결과에 따라 버튼 활성화
    /// </summary>
    /// <param name="gameMode"></param>
    /// <param name="gameoverType"></param>
    /// <param name="isClearFinalFloor"></param>
    void SetButtons(GameMode gameMode, GameOverType gameoverType, bool isClearFinalFloor)
    {
        // 홈 버튼만 활성화
        _homeBtn.gameObject.SetActive(true);
        // Home is always shown; retry and next start hidden, and the branches below enable at most
        // one of them.
        _retryBtn.gameObject.SetActive(false);
        _nextBtn.gameObject.SetActive(false);

        if (gameMode.Equals(GameMode.Stage))
        {
            if (gameoverType.Equals(GameOverType.Victory))
            {
                _nextBtn.gameObject.SetActive(true);
            }
            else
            {
                _retryBtn.gameObject.SetActive(true);
            }
        }
        else if (gameMode.Equals(GameMode.Dungeon))
        {
            // A dungeon victory leaves only home, since no branch here enables next.
            if (!gameoverType.Equals(GameOverType.Victory))
            {
                _retryBtn.gameObject.SetActive(true);
            }
        }
        else if (gameMode.Equals(GameMode.SoulTower))
        {
            if (gameoverType.Equals(GameOverType.Victory))
            {
                // After clearing the final floor there is no next floor, so only home remains.
                if(isClearFinalFloor == false)
                {
                    _nextBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                _retryBtn.gameObject.SetActive(true);
            }
        }
    }

    void UpdateAdButton(bool onPopupOpen, int gold = 0, int diamond = 0)
    {
        if (onPopupOpen)
        {
            // A multiplier of 2 means the ad grants one extra copy of each reward, since the extra
            // is base times (mul - 1).
            int mul = 2;
            var isRewardAdReady = (Data.AdSkip || UnityAdsMgr.IsReady("multipleReward"));

            var goldReward = GetRewardGold(gold, mul);
            var diamondReward = GetRewardDiamond(diamond, mul);

            // 스테이지 모드일 때만 2배 광고 표시
            var isVisible = mGameMode.Equals(GameMode.Stage) &&
                isRewardAdReady &&
                (gold > 0 || diamond > 0) &&
                goldReward == gold * (mul-1) && diamondReward == diamond * (mul - 1);

            // Shown only in stage mode, with an ad ready or skipped, some reward, and neither
            // reward trimmed; if the gold cap trims the extra gold, say from 100 to 60, the
            // equality fails and the button stays hidden.
            _adBtn.gameObject.SetActive(isVisible);

            if (isVisible)
            {
                mRewardAdMultiplication = mul;
            }
        }
        else
        {
            // With onPopupOpen false the method only hides the button; mRewardAdMultiplication
            // keeps its value.
            _adBtn.gameObject.SetActive(false);
        }
    }

    public void OnHomeButtonClicked()
    {
        StopTimerCoroutine();

        if (m_OnGoToHome != null)
        {
            m_OnGoToHome();
        }
    }

    public void OnRetryButtonClicked()
    {
        StopTimerCoroutine();

        if (m_OnRetry != null)
        {
            m_OnRetry();
        }
    }

    public void OnNextButtonClicked()
    {
        StopTimerCoroutine();

        if (m_OnNext != null)
        {
            m_OnNext();
        }
    }

    public void OnAdButtonClicked()
    {
        StopTimerCoroutine();

        // Hiding the button before the ad plays keeps it from being pressed again.
        UpdateAdButton(false);

        // With AdSkip set the reward is granted at once with no ad; analytics is reported only
        // after an ad is actually shown.
        if (Data.AdSkip)
        {
            OnAdFinished();
        }
        else
        {
            UnityAdsMgr.ShowAd("multipleReward", () =>
            {
                OnAdFinished();
                AnalyticsMgr.OnAdFinished("multipleReward", mGameOverType);
            });
        }
    }

    void OnAdFinished()
    {
        // The extras are recomputed from the base values and the stored multiplier, with gold
        // checked against the cap again using the current gold.
        var goldReward = GetRewardGold(mBaseGold, mRewardAdMultiplication);
        var bonusGoldReward = GetRewardGold(mBaseBonusGold, mRewardAdMultiplication);
        var diamondReward = GetRewardDiamond(mBaseDiamond, mRewardAdMultiplication);
        // Gold and bonus gold are applied as one sum.
        Data.ApplyMultiplicationAdReward(goldReward + bonusGoldReward, diamondReward);

        ShowLabelAnimation(_goldLabel, mBaseGold, goldReward);
        ShowLabelAnimation(_bonusGoldLabel, mBaseBonusGold, bonusGoldReward);
        ShowLabelAnimation(_diamondLabel, mBaseDiamond, diamondReward);
    }

    void ShowLabelAnimation(Text label, int baseValue, int reward)
    {
        const float delay = 0.5f;
        const float duration = 0.5f;
        // The tween getter always returns the base, and DOTween counts the label from it to base
        // plus reward after a half-second delay.
        var fromValue = baseValue;
        var toValue = baseValue + reward;

        // 기본값이 0이면 라벨의 텍스트가 없으므로 애니메이션을 진행하지 않음
        if (baseValue > 0)
        {
            DOTween.To(() => fromValue, x => label.text = Util.GetWealthString(x), toValue, duration).SetDelay(delay);
        }
    }

    int GetRewardGold(int baseGold, int mul)
    {
        if (baseGold > 0)
        {
            int reward = baseGold * (mul - 1);
            // Cap: with a maximum of 1000, current gold of 990 and a reward of 50, the reward is
            // cut to 10.
            if ((int)Data.Gold + reward > Const.Setting.maxGold)
            {
                reward = Const.Setting.maxGold - (int)Data.Gold;
            }
            return reward;
        }
        return 0;
    }

    int GetRewardDiamond(int baseDiamond, int mul)
    {
        if (baseDiamond > 0)
        {
            int reward = baseDiamond * (mul - 1);
            return reward;
        }
        return 0;
    }

    /// <summary>
    /// 주기적으로 key를 randomize 해줘서 무슨 수를 써도 메모리 헥식을 불가능하게 보안을 강화한다.
    /// </summary>
    void RandomizeObscuredVars()
    {
        // RandomizeCryptoKey re-encrypts each stored value under a new key without changing the
        // value.
        mBaseGold.RandomizeCryptoKey();
        mBaseBonusGold.RandomizeCryptoKey();
        mBaseDiamond.RandomizeCryptoKey();

        // Invoke by name schedules this method again, so it repeats at the configured period after
        // each run.
        Invoke("RandomizeObscuredVars", Const.Setting.GetCryptoKeyRandomizePeriod());
    }

    IEnumerator CoUpdateTimerGauge()
    {
        // Same unscaled-time countdown as the card popup; Open starts it only for a stage victory,
        // and the check below repeats that condition.
        var duration = Const.AutoSkipDuration;
        var startTime = Time.unscaledTime;
        float elapsedTime = 0f;

        do
        {
            elapsedTime = Time.unscaledTime - startTime;
            var fillAmount = 1f - (elapsedTime / duration);
            _timerGauge.UpdateGauge(fillAmount);
            yield return YieldInstructionCache.WaitForEndOfFrame;
        } while (elapsedTime < duration);

        if (mGameOverType.Equals(GameOverType.Victory) &&
            mGameMode.Equals(GameMode.Stage))
        {
            // Going through the button handler clears the timer reference and runs the next
            // callback.
            OnNextButtonClicked();
        }
    }

    void StopTimerCoroutine()
    {
        try
        {
            if (mTimerCoroutine != null)
            {
                StopCoroutine(mTimerCoroutine);
                mTimerCoroutine = null;
            }
        }
        catch (Exception e)
        {

        }
    }
}
