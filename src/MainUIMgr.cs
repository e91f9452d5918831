/*
 * Runs the main menu screen. Awake wires each menu button to a handler and sets the time scale to
 * 1. Start sets the labels, the tutorial lock, the badges, an optional review prompt and the
 * screen sleep setting. Most handlers open a popup and pass callbacks that refresh the mailbox
 * badge, the quest badge or the sale ribbon when that popup reports a change or closes. The Escape
 * key goes to the topmost popup from the popup manager, or opens the exit popup when none is open.
 * While enabled, network login and pending purchase events refresh the mailbox badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUIMgr : JS.Singleton<MainUIMgr>
{
	#region Variables

	// Popup manager.
	[SerializeField] private JS.PopupManager _popupMgr;

	// Popup.
	[SerializeField] private DungeonPopup _dungeonPopup;
	[SerializeField] private SoulTowerPopup _soulTowerPopup;
	[SerializeField] private PubPopup _pubPopup;
	[SerializeField] private InventoryPopup _inventoryPopup;
	[SerializeField] private ShopPopup _shopPopup;
	[SerializeField] private MailboxPopup _mailboxPopup;
	[SerializeField] private SettingPopup _settingPopup;
	[SerializeField] private QuestPopup _questPopup;
	[SerializeField] private ReviewPopup _reviewPopup;
    [SerializeField] private ExitPopup _exitPopup;

    // UI components.
    [SerializeField] private Button _dungeonBtn;
	[SerializeField] private Button _soulTowerBtn;
	[SerializeField] private Button _pubBtn;
	[SerializeField] private Button _heroBtn;
	[SerializeField] private Button _battleBtn;
	[SerializeField] private Text _dungeonLabel;
	[SerializeField] private Text _soulTowerLabel;
	[SerializeField] private Text _pubLabel;
	[SerializeField] private Text _heroLabel;
	[SerializeField] private Text _battleLabel;
	[SerializeField] private Button _mailboxBtn;
	[SerializeField] private Button _shopBtn;
	[SerializeField] private Button _questBtn;
	[SerializeField] private Button _rankingBtn;
	[SerializeField] private Button _settingBtn;
	[SerializeField] private GameObject _questNewMark;
	[SerializeField] private GameObject _mailboxNewMark;
    [SerializeField] private GameObject _saleRibbon;
    [SerializeField] private GameObject _tutorial;

    #endregion

    #region UnityMonobehaviour

    private void Awake()
	{
		_dungeonBtn.onClick.AddListener(OnDungeonButtonClicked);
		_soulTowerBtn.onClick.AddListener(OnSoulTowerButtonClicked);
		_pubBtn.onClick.AddListener(OnPubButtonClicked);
		_heroBtn.onClick.AddListener(OnInventoryButtonClicked);
		_battleBtn.onClick.AddListener(OnStartButtonClicked);
		_mailboxBtn.onClick.AddListener(OnMailboxButtonClicked);
		_shopBtn.onClick.AddListener(OnShopButtonClicked);
		_questBtn.onClick.AddListener(OnQuestButtonClicked);
		_rankingBtn.onClick.AddListener(OnRankingButtonClicked);
		_settingBtn.onClick.AddListener(OnSettingButtonClicked);

        // Sets the global time scale to 1 each time this object wakes, whatever value it had
        // before.
        UnityEngine.Time.timeScale = 1.0f;
    }

    private void Start()
    {
        SoundMng.instance.PlayMusic(MusicType.BGIntro);

        Lang.Set(_dungeonLabel, "dungeon_popup_title");
        Lang.Set(_soulTowerLabel, "soultower_popup_title");
        Lang.Set(_pubLabel, "pub_popup_title");
        Lang.Set(_heroLabel, "hero_popup_title");
        Lang.Set(_battleLabel, "main_battle_btn");

        // While the tutorial is shown, every listed button is made non-interactive. The battle
        // button is not in that list, so starting a battle stays available.
        bool shouldShowTutorial = Data.ShouldShowTutorial();
        _tutorial.SetActive(shouldShowTutorial);
        _dungeonBtn.interactable = !shouldShowTutorial;
        _soulTowerBtn.interactable = !shouldShowTutorial;
        _pubBtn.interactable = !shouldShowTutorial;
        _heroBtn.interactable = !shouldShowTutorial;
        _mailboxBtn.interactable = !shouldShowTutorial;
        _shopBtn.interactable = !shouldShowTutorial;
        _questBtn.interactable = !shouldShowTutorial;
        _rankingBtn.interactable = !shouldShowTutorial;
        _settingBtn.interactable = !shouldShowTutorial;

        UpdateMailboxNewMark();
        UpdateQuestNewMark();
        UpdateSaleRibbon();

        // The review popup opens at start only when Util.AbleToReviewRequest returns true.
        if (Util.AbleToReviewRequest())
            _reviewPopup.Open();

        // Stops the device screen from sleeping while this menu runs; nothing in this class sets
        // it back.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnEnable()
    {
        NetworkMng.OnServerLoggedIn += OnServerLoggedIn;
        NetworkMng.OnPendingInAppItemPurchased += OnPendingInAppItemPurchased;
    }

    private void OnDisable()
    {
        NetworkMng.OnServerLoggedIn -= OnServerLoggedIn;
        NetworkMng.OnPendingInAppItemPurchased -= OnPendingInAppItemPurchased;
    }

    private void OnServerLoggedIn()
    {
        UpdateMailboxNewMark();
    }

    private void OnPendingInAppItemPurchased()
    {
        UpdateMailboxNewMark();
    }

    private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackKeyDown();
		}
	}

	#endregion

	#region Other Methods

	private void OnBackKeyDown()
	{
		// Peek gives the top popup without removing it, and that popup decides what the back key
		// does. The exit prompt appears only when no popup is open.
		var popup = _popupMgr.Peek();
		if (popup != null)
		{
			popup.OnBackKeyPressed();
		}
		else
		{
            // Confirming quits through Util.QuitApplication; cancelling does nothing.
            _exitPopup.Open(() =>
            {
                Util.QuitApplication();
            }, 
            () => { });
        }
	}

	private void OnStartButtonClicked()
	{
		// The selected stage is read as an int and passed to Data.SetStageMode before the game
		// scene loads.
		int selectedStage = (int)Data.SelectedStage;
		Data.SetStageMode(selectedStage);
		Util.LoadScene(Util.SceneType.Game);
	}

	private void OnDungeonButtonClicked()
	{
		_dungeonPopup.Open();
	}
	
	private void OnSoulTowerButtonClicked()
	{
		_soulTowerPopup.Open();
	}

	private void OnPubButtonClicked()
	{
		_pubPopup.Open();
	}

	private void OnInventoryButtonClicked()
	{
		_inventoryPopup.Open();
	}

	private void OnMailboxButtonClicked()
	{
		// The same method is passed for both take and close, so the badge follows the list after
		// each taken item and again when the popup closes.
		_mailboxPopup.Open(UpdateMailboxNewMark, UpdateMailboxNewMark);
	}

	private void OnShopButtonClicked()
	{
		// The shop's single callback refreshes both the mailbox badge and the sale ribbon.
		_shopPopup.Open(() =>
		{
			UpdateMailboxNewMark();
			UpdateSaleRibbon();
		});
	}

	private void OnQuestButtonClicked()
	{
		_questPopup.Open(UpdateQuestNewMark, UpdateQuestNewMark);
	}

	private void OnRankingButtonClicked()
	{
        SocialMng.instance.ShowLeaderboardUI();
	}

	private void OnSettingButtonClicked()
	{
		_settingPopup.Open();
	}

    private void UpdateMailboxNewMark()
    {
        // The badge shows whenever the shared mailbox list has at least one entry.
        _mailboxNewMark.SetActive(NetworkMng.MailboxItemList.Count > 0);
    }

	private void UpdateQuestNewMark()
	{
		bool hasReward = Data.ExistsQuestToReceiveReward();
		_questNewMark.SetActive(hasReward);
	}

    private void UpdateSaleRibbon()
    {
        // The ribbon shows while either InfiniteSpeedUp or AdSkip is still false, and hides only
        // once both are true.
        bool active = (Data.InfiniteSpeedUp == false) || (Data.AdSkip == false);
        _saleRibbon.SetActive(active);
    }

    #endregion
}
