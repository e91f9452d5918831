/*
 * Offers a game speed-up paid for with 2 diamonds or a watched ad, next to a speed-up product
 * button. Either paid path closes the popup and passes the diamond cost to the caller's
 * onGameSpeedUp, together with a fixed second argument of 1200. When the product's purchase popup
 * closes, two animations run: a diamond fly effect and a count-up on the diamond label. The popup
 * closes and calls onBuySpeedUpProduct only after both report completion, and while they run the
 * diamond button and cancel are ignored.
 */
using JS;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameSpeedUpPopup : Popup
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Transform _diaIconCenterTr;
    [SerializeField]
    private Text _diaLabel;
    [SerializeField]
    private Text _message;
    [SerializeField]
    private Text _costLabel;
    [SerializeField]
    private Button _openByAdBtn;
    [SerializeField]
    private GameObject _openByAdDimObj;
    [SerializeField]
    private SpeedUpProductButton _speedUpProductButton;

    private Action m_OnBuySpeedUpProduct;
    private Action<int, int> m_OnGameSpeedUp;
    private Action m_OnCancel;

    private bool mOnSpeedUpProductAnimationPlaying;
    /// <summary>
    /// Counts finished purchase animations; ShowPackageWealthGetAnimation resets it and starts two,
    /// so the close happens on the second completion.
    /// </summary>
    private int mAnimationCompleteCount;

    public void Open(Action onBuySpeedUpProduct, Action<int, int> onGameSpeedUp, Action onCancel)
    {
        m_OnBuySpeedUpProduct = onBuySpeedUpProduct;
        m_OnGameSpeedUp = onGameSpeedUp;
        m_OnCancel = onCancel;

        Lang.Set(_title, "speedup_popup_title");
        Lang.Set(_message, "speedup_popup_msg", Util.Float2Int(20f),
            Const.Setting.SpeedUpGameSpeed);

        _costLabel.text = 2.ToString();

        UpdateAdButton();
        _speedUpProductButton.Init(null, OnSpeedUpProductBuySuccessPopupClosed);
        _speedUpProductButton.UpdateUI();

        _diaLabel.text = Util.GetWealthString(Data.Diamond);

        mOnSpeedUpProductAnimationPlaying = false;
        mAnimationCompleteCount = 0;

        Controller.Open();
    }

    void UpdateAdButton()
    {
        // The ad button is disabled and dimmed when no ad is ready; this is checked once per Open.
        bool isReady = UnityAdsMgr.IsReady("gamespeedup");
        if (isReady)
        {
            _openByAdBtn.interactable = true;
            _openByAdDimObj.SetActive(false);
        }
        else
        {
            _openByAdBtn.interactable = false;
            _openByAdDimObj.SetActive(true);
        }
    }

    public void OnGameSpeedUpByDiaClicked()
    {
        if (mOnSpeedUpProductAnimationPlaying)
        {
            return;
        }

        // Matches the 2 shown on _costLabel in Open.
        int diaCost = 2;
        if (Data.Diamond >= diaCost)
        {
            AnalyticsMgr.OnGameSpeedUpByDia();
            Controller.Close();
            OnGameSpeedUp(diaCost);
        }
        else
        {
            // Without enough diamonds the popup stays open and a notice floats at the camera
            // position.
            FloatingText.ShowNoti(Lang.Get("common_floating_lack_of_diamond"), Camera.main.transform.position);
        }
    }

    public void OnGameSpeedUpByAdClicked()
    {
        UnityAdsMgr.ShowAd("gamespeedup", () =>
        {
            AnalyticsMgr.OnAdFinished("gamespeedup", null);
            Controller.Close();
            // The ad path reports a cost of 0, so no diamonds are charged.
            OnGameSpeedUp(0);
        });
    }

    void OnGameSpeedUp(int diaCost)
    {
        if (m_OnGameSpeedUp != null)
        {
            m_OnGameSpeedUp(diaCost, 1200);
        }
    }

    public void OnCancel()
    {
        if (mOnSpeedUpProductAnimationPlaying)
        {
            return;
        }

        Controller.Close();
        if (m_OnCancel != null)
        {
            m_OnCancel();
        }
    }

    void OnSpeedUpProductBuySuccessPopupClosed()
    {
        // The label counts up from Data.Diamond minus 50 to Data.Diamond, so a balance of 120
        // animates from 70 to 120.
        ShowPackageWealthGetAnimation(WealthType.dia, 50, _speedUpProductButton.CenterPos, _diaIconCenterTr.position, _diaLabel, (int)Data.Diamond);
    }

    void OnBuySpeedUpProductAnimcationComplete()
    {
        mAnimationCompleteCount += 1;
        // The second completion means both the fly effect and the label count-up have finished.
        if (mAnimationCompleteCount >= 2)
        {
            Controller.Close();
            if (m_OnBuySpeedUpProduct != null)
            {
                m_OnBuySpeedUpProduct();
            }
        }
    }

    void ShowPackageWealthGetAnimation(WealthType wealthType, int wealthAmount, Vector2 startPos, Vector2 finishPos, Text wealthLabel, int finalWealthCount)
    {
        mOnSpeedUpProductAnimationPlaying = true;
        mAnimationCompleteCount = 0;

        Singleton<FlyEffectCreator>.Inst.ShowReward(wealthType, startPos, finishPos, wealthAmount, 0.5f, 1.5f, 0, true, OnBuySpeedUpProductAnimcationComplete);
        Util.ShowWealthChangeAnimation(wealthLabel, finalWealthCount - wealthAmount, finalWealthCount, 1, 0.5f, true, OnBuySpeedUpProductAnimcationComplete);
    }
}
