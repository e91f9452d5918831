/*
 * Runs the soul tower popup: it shows the wealth totals, a floor list, and an enter button whose
 * state depends on progress. The floor list is filled once, top floor first, and later opens only
 * scroll it to the target floor. The enter button leads to the game scene at the first floor of
 * the current block. Reward clicks ask Data for the reward, then play a fly effect and a label
 * count-up for the wealth type received.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using JS;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SoulTowerPopup : Popup
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _goldText;
    [SerializeField] private Text _diamondText;
    [SerializeField] private Text _soulstoneText;
    [SerializeField] private Transform _goldIconCenterTr;
    [SerializeField] private Transform _diaIconCenterTr;
    [SerializeField] private Transform _soulstoneIconCenterTr;

    [SerializeField] private TowerListView _tower;
    [SerializeField] private Button _enterBtn;
    [SerializeField] private Text _enterBtnLabelText;
    [SerializeField] private GameObject _enterBtnLock;
    [SerializeField] private Text _allClearText;

    private bool firstOpen = true;
    /// <summary>
    /// Needs TargetStage strictly greater than OpenStage. With OpenStage 30, the player must reach
    /// stage 31.
    /// </summary>
    private bool TowerUnlocked { get { return Data.TargetStage > Const.SoulTower.OpenStage; } }
    /// <summary>
    /// Static so other code can check it without an instance. It becomes true once TopClearFloor
    /// reaches TopFloor.
    /// </summary>
    public static bool IsAllClear { get { return Data.TopClearFloor >= Const.SoulTower.TopFloor; } }


    public void Open()
    {
        if (firstOpen)
        {
            firstOpen = false;
            Init();
        }

        // The soulstone text color is set on every Open, along with the totals.
        UpdateGoldText();
        UpdateDiamondText();
        UpdateSoulstoneText();
        _soulstoneText.color = Util.GetWealthFontColor(WealthType.soulstone);

        UpdateEnterButtonUI();
        Controller.Open();
        // No new list is built here: null is passed to the table and it scrolls to the target
        // floor.
        UpdateTower(false, true);
    }

    private void Init()
    {
        Lang.Set(_title, "soultower_popup_title");
        _tower.Init(OnRewardBtnClicked);

        // Builds the list without scrolling. Open scrolls right after this.
        UpdateTower(true, false);
    }

    private void UpdateEnterButtonUI()
    {
        // When every floor is cleared, the enter button is hidden and the cleared notice is shown
        // instead.
        if (IsAllClear)
        {
            _allClearText.gameObject.SetActive(true);
            Lang.Set(_allClearText, "soultower_popup_clear_all_floor");

            _enterBtn.gameObject.SetActive(false);
        }
        else
        {
            _allClearText.gameObject.SetActive(false);
            _enterBtn.gameObject.SetActive(true);

            if (TowerUnlocked)
            {
                _enterBtnLock.SetActive(false);

                string format = Lang.Get("soultower_popup_enter_btn");
                // The label names the floor GetTargetFloor returns, the same floor
                // OnEnterButtonClicked starts.
                int towerFloor = GetTargetFloor();
                string btnLabel = string.Format(format, towerFloor);

                Lang.SetString(_enterBtnLabelText, btnLabel);
            }
            else
            {
                _enterBtnLock.SetActive(true);
                _enterBtnLabelText.text = string.Empty;
            }
        }
    }

    private void UpdateTower(bool setData, bool scrollToTargetFloor)
    {
        List<TowerFloorInfo> reversedList = null;

        if (setData)
        {
            reversedList = new List<TowerFloorInfo>();
            // The list runs from the last entry down, so the top floor comes first. Floors 1, 2, 3
            // become 3, 2, 1.
            for (int idx = Const.towerFloorInfos.Count - 1; idx >= 0; idx--)
            {
                reversedList.Add(Const.towerFloorInfos[idx]);
            }
        }

        _tower.UpdateTableView(reversedList);

        if (scrollToTargetFloor)
        {
            int targetFloor = GetTargetFloor();
            _tower.ScrollToFloor(targetFloor);
        }
    }

    private void UpdateGoldText()
    {
        _goldText.text = Util.GetWealthString(Data.Gold);
    }

    private void UpdateDiamondText()
    {
        _diamondText.text = Util.GetWealthString(Data.Diamond);
    }

    private void UpdateSoulstoneText()
    {
        _soulstoneText.text = Util.GetWealthString(Data.Soulstone);
    }

    public void OnEnterButtonClicked()
    {
        if (TowerUnlocked)
        {
            if (!IsAllClear)
            {
                // The mode must be set before the scene loads, so the game scene starts at this
                // floor.
                Data.SetSoulTowerMode(GetTargetFloor());
                Util.LoadScene(Util.SceneType.Game);
            }
            else
            {
                FloatingText.ShowNoti(Lang.Get("soultower_popup_clear_all_floor"));

            }
        }
        else
        {
            string message = Lang.Get("soultower_popup_unlock_condition");
            FloatingText.ShowNoti(string.Format(message, Const.SoulTower.OpenStage));
        }
    }

    private void OnRewardBtnClicked(TowerFloorView view)
    {
        WealthType wealthType;
        int earn;
        // Data decides whether a reward is given and returns its type and amount. The view is
        // updated only on success.
        bool rewarded = Data.OnReceiveFloorReward(view.floor, out wealthType, out earn);

        if (rewarded)
        {
            Vector3 finishPos;
            Text label;
            int finalWealthCount;
            GetVariablesForRewardAni(wealthType, out finishPos, out label, out finalWealthCount);

            FlyEffectCreator.Inst.ShowReward(wealthType, view._rewardAniStartTr.position, finishPos, earn, 0.5f, 1.5f);
            // The count-up starts from the total minus earn.
            Util.ShowWealthChangeAnimation(label, finalWealthCount - earn, finalWealthCount);

            view.UpdateStateUI();
        }
    }

    /// <summary>
    /// An unknown wealth type gives a zero position, a null label and a count of 0.
    /// </summary>
    private void GetVariablesForRewardAni(WealthType wealthType, out Vector3 finishPos, out Text label, out int finalWealthCount)
    {
        if (wealthType.Equals(WealthType.gold))
        {
            finishPos = _goldIconCenterTr.position;
            label = _goldText;
            finalWealthCount = Data.Gold;
        }
        else if (wealthType.Equals(WealthType.dia))
        {
            finishPos = _diaIconCenterTr.position;
            label = _diamondText;
            finalWealthCount = Data.Diamond;
        }
        else if (wealthType.Equals(WealthType.soulstone))
        {
            finishPos = _soulstoneIconCenterTr.position;
            label = _soulstoneText;
            finalWealthCount = Data.Soulstone;
        }
        else
        {
            finishPos = Vector3.zero;
            label = null;
            finalWealthCount = 0;
        }
    }

    public static int GetTargetFloor()
    {
        // Integer division rounds down to the start of the block. With a block size of 5, a top
        // cleared floor of 7 gives 7/5*5+1 = 6, and 0 gives 1.
        int targetFloor = Data.TopClearFloor / Const.SoulTower.SuccessiveFloorCount * Const.SoulTower.SuccessiveFloorCount + 1;
        return targetFloor;
    }
}
