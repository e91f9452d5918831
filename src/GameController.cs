/*
 * Runs one game session: it reads the chosen mode and stage from Data, hooks StageController
 * callbacks for wave clear, enemy death and enemy hurt, builds the hero spec and an optional pet,
 * then moves through a state machine (Ready, Playing, BetweenWaves, Pause, GameOver) via SetState.
 * A cleared wave opens a card pick whose buff updates hero and pet stats before the next wave
 * starts; a boss wave clear or hero death ends the session and writes rewards into Data. Gold
 * earned this run is kept apart from saved gold and capped so saved plus run gold stays within
 * Const.Setting.maxGold. Update refreshes button availability every third frame from the state and
 * tutorial step, and the time scale is recomputed from the speed-up settings whenever play
 * resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class GameController : JS.Singleton<GameController> 
{
	[SerializeField] private JS.PopupManager _popupMgr = null;
	[SerializeField] private CardSelectPopup _cardSelectPopup = null;
	[SerializeField] private PausePopup _pausePopup = null;
	[SerializeField] private GameOverPopup _gameoverPopup = null;
	[SerializeField] private GameSpeedUpPopup _gameSpeedUpPopup = null;

	[SerializeField] private GameUIMgr _ui = null;
	[SerializeField] private CooltimeUIController _pushCooltimeUI = null;
	[SerializeField] private CooltimeUIController _skillCooltimeUI = null;
	[SerializeField] private CooltimeUIController _attackCooltimeUI = null;

	[SerializeField] private Hero _hero = null;
	[SerializeField] private StageController _stageController = null;

	[SerializeField] private GameObject _meteorObj = null;

	public enum GameState 
	{
		Ready = 0,
		Playing,
		BetweenWaves,
		Pause,
		GameOver,
	}

	private GameState mState;
	/// <summary>
	/// mPrevState lets OnPlaying tell a first start (coming from Ready) from a resume after a wave
	/// (coming from BetweenWaves); resuming from Pause runs no extra setup.
	/// </summary>
	private GameState mPrevState;

	public GameState State { get { return mState; } }
	public HeroSpec mSpec { get; private set; }

	private GameMode mMode;
	private StageInfo mStage;

	/// <summary>
	/// Gold earned in this run only, not yet saved; every gold display adds it to Data.Gold. It is
	/// an ObscuredInt, so its stored form is encrypted, and RandomizeObscuredVars rotates the key.
	/// </summary>
	private ObscuredInt mGold;

	private Coroutine mAutoAttackCoroutine;
	private Coroutine mSpeedUpTimeCoroutine;

	/// <summary>
	/// Every buff picked this session, in order and with duplicates, so counts and sums per type
	/// can be rebuilt from it.
	/// </summary>
	private List<BuffType> mBuffs = new List<BuffType>();
	/// <summary>
	/// Running total per buff type; Init gives every type a zero entry and each card pick
	/// recomputes the entry for the picked type.
	/// </summary>
	private Dictionary<BuffType, float> mBuffSums = new Dictionary<BuffType, float>();

	void Awake() 
	{
		// Set in Awake so the camera size is in place before any Start in the scene runs.
		Camera.main.orthographicSize = Util.CalcOrthographicSize(Camera.main);
	}

	void Start() 
	{
		Init();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void OnDisable()
	{
		SoundMng.instance.StopEffects();
	}

	/// <summary>
	/// 0 means no tutorial; steps 1, 2 and 3 are the attack, push and skill steps, each enabling
	/// only its own button in Update, advanced by the matching click handler and reset to 0 after
	/// the skill step.
	/// </summary>
	private int mTutorialStep;

	private void Init() 
	{
		mMode = Data.gameMode;
		mStage = Data.currentStage;

		UpdateStageText();
		_ui.SetGameMode (mMode);
		_ui.UpdateAutoAttackUI(Data.AutoAttackOn, true);
		UpdateSpeedUpUI(true);

		// The stage controller reports back through these callbacks, which drive the wave, gold
		// and game-over flow below.
		_stageController.Init(mStage, OnWaveClear, OnEnemyDie, OnEnemyHurt);
		if (mMode.Equals(GameMode.Stage)) {
			_ui.SetWaveBarList(_stageController.WaveCount);
		}

		// Seeding every BuffType with 0 keeps later lookups such as mBuffSums[BuffType.Gold] from
		// throwing before any card has been picked.
		var buffTypeArray = System.Enum.GetValues(typeof(BuffType));
		foreach (var val in buffTypeArray) {
			mBuffSums[(BuffType) val] = 0f;
		}

		mSpec = new HeroSpec();
		mSpec.CalcBaseValues();
		// Also refreshes the gold text so it shows saved gold alone.
		SetGold(0);

		// Starts a loop that re-arms itself through Invoke.
		RandomizeObscuredVars();

		_hero.Init(mSpec, OnHeroDie);

		CameraController.Inst.enabled = false;

		//init pet
		mPet = CreatePet();
		if (mPet != null)
		{
			// Pet hits are routed through the stage controller like any other targeted attack.
			mPet.Init((PetId) Data.EquippedPetId, (damageInfos) => {
				_stageController.OnTargetAttack(damageInfos);
			});

			SetPetDamage();
			SetPetPosition();
			// Hidden at once (zero duration) until OnPlaying fades it in.
			SetPetFade(false, 0f);
		}

		mTutorialStep = Data.ShouldShowTutorial() ? 1 : 0;

		// mState is set to Ready before calling SetState so the GameOver guard passes and
		// mPrevState ends up Ready, which OnPlaying needs to run its first-start setup.
		mPrevState = GameState.Ready;
		mState = GameState.Ready;
		SetState(GameState.Ready);

		if (mMode.Equals(GameMode.Stage)) {
			// Stage mode waits a fixed delay before play; Dungeon and SoulTower begin at once.
			StartCoroutine(StartGameAfterSeconds(Const.Stage.StageModeGameStartDelay));
		} 
		else if (mMode.Equals(GameMode.Dungeon)) {
			SetState(GameState.Playing);
		}
		else if (mMode.Equals(GameMode.SoulTower)) {
			SetState(GameState.Playing);
		}
	}

	private IEnumerator StartGameAfterSeconds(float delay) 
	{
		yield return new WaitForSeconds(delay);
		SetState(GameState.Playing);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBackKeyDown();
		}

		if (State == GameState.Playing) {
			//wave progress
			int intProgress;
			float floatProgress;
			// The gauge only moves when the controller reports a computed progress, and only Stage
			// mode shows it.
			var isCalulated = _stageController.GetWaveProgress(out intProgress, out floatProgress);
			if (isCalulated && mMode.Equals(GameMode.Stage)) {
				_ui.UpdateWaveGauge(intProgress, floatProgress);
			}
		}

		// Button states are refreshed every third frame instead of every frame.
		if (Time.frameCount % 3 == 0) {
			var playing = (State == GameState.Playing);
			// At tutorial step N only that step's button can be on; at step 0 all are governed by
			// state and hero checks alone. Example: at step 2 attack is off, and push is on only
			// while Playing, off cooldown and _hero.AbleToPush().
			_ui.SetEnableAttackButton(playing && (mTutorialStep == 0 || mTutorialStep == 1));
			_ui.SetEnablePushButton(playing && !_pushCooltimeUI.OnCooltime && _hero.AbleToPush() && (mTutorialStep == 0 || mTutorialStep == 2));
			_ui.SetEnableSkillButton(playing && _hero.AbleToSkill() && (mTutorialStep == 0 || mTutorialStep == 3));
			_ui.SetEnablePauseButton(playing && mTutorialStep == 0);
			_ui.SetEnableAutoAttackToggle(mTutorialStep.Equals(0));
			_ui.SetEnableSpeedUpToggle(mTutorialStep.Equals(0));

			UpdateScrollButtons();
		}
	}

	void OnBackKeyDown()
	{
		// An open popup takes the back key first; the state switch only runs when no popup is on
		// the stack.
		var peekPopup = _popupMgr.Peek();
		if (peekPopup != null) {
			peekPopup.OnBackKeyPressed();
		}
		else {
			switch (mState) {
			case GameState.Ready:
				//main
				Util.LoadScene(Util.SceneType.Main);
				break;
			case GameState.Playing:
				// Pausing is blocked while the tutorial is running.
				if (mTutorialStep == 0) {
					//pause
					SetState(GameState.Pause);
				}
				break;
			case GameState.BetweenWaves:
				//do nothing
				break;
			case GameState.Pause:
				//playing
				SetState(GameState.Playing);
				break;
			case GameState.GameOver:
				//can not popup close
				break;
			}
		}
	}

	void SetState(GameState newState)
	{
		// GameOver is terminal: once reached, every later SetState call is ignored, so late
		// callbacks such as a card pick or wave clear cannot restart play.
		if (this.mState == GameState.GameOver) {
			return;
		}

		mPrevState = this.mState;
		this.mState = newState;

		switch (newState) {
		case GameState.Ready:
			OnReady();
			break;
		case GameState.Playing:
			OnPlaying();
			break;
		case GameState.BetweenWaves:
			StartCoroutine(OnBetweenWaves());
			break;
		case GameState.Pause:
			OnPause();
			break;
		case GameState.GameOver:
			// The outcome is read from the hero: dead means Defeat, otherwise (a boss wave was
			// cleared) Victory.
			var gameoverType = _hero.State.Equals(Hero._State.Die) ? GameOverType.Defeat : GameOverType.Victory;
			StartCoroutine(OnGameOver(gameoverType));
			break;
		}

		// UI is switched after the state handler has run, for every state including GameOver.
		_ui.SetUI(newState);
	}

	void OnReady()
	{
		SetCurrentTimeScale();
	}

	private void OnPlaying()
	{
		SetCurrentTimeScale();

		// First entry into play: start the stage, the auto-attack loop and, unless speed-up is
		// infinite, the speed-up countdown.
		if (mPrevState == GameState.Ready) {
			_stageController.Run();

			_hero.OnWaveActivated(true);

			//set pet fade
			SetPetFade(true);

			_ui.SetTutorialStep(mTutorialStep);
			mAutoAttackCoroutine = StartCoroutine(CoHeroAutoAttack());

			if (Data.InfiniteSpeedUp == false) {
				mSpeedUpTimeCoroutine = StartCoroutine(CoUpdateSpeedUpTime());
			}

            // Stage 1 reports wave 0 here; later waves are reported from OnWaveClear.
            if (mStage.mode.Equals (GameMode.Stage) && mStage.stageNum.Equals (1)) {
                AnalyticsMgr.OnFirstStageWaveClear (0);
            }
		}
		else if (mPrevState == GameState.BetweenWaves) {
			// The hero walked forward between waves, so the stage controller is moved to sit 160
			// px (converted by Util.px2wd_x) behind the hero's x before the next wave runs.
			var newPos = (Vector2) _stageController.transform.position;
			newPos.x = _hero.transform.position.x - Util.px2wd_x(160);
			_stageController.transform.position = newPos;
			_stageController.Run();

			_hero.OnWaveActivated(true);

			//set pet
			SetPetPosition();
			SetPetFade(true);

			// Soul tower floors advance per wave, so the title is refreshed with the new floor.
			if (mMode.Equals(GameMode.SoulTower)) {
				UpdateStageText();
			}
		}
		else {
			//do nothing.
		}
	}

	private IEnumerator CoHeroAutoAttack() {
		var period = Const.Attack.AutoAttackPeriod;
		// The artifact shortens the period: with a boost of 0.25 the period is AutoAttackPeriod /
		// 1.25, or 0.8 of the base.
		int autoAttackLevel = Data.GetArtifactLevel (ArtifactId.AutoAttackSpeedUp);
		if (autoAttackLevel > 0) {
			var boost = Calc.GetArtifactValue (ArtifactId.AutoAttackSpeedUp, autoAttackLevel);
			period = Const.Attack.AutoAttackPeriod / (1 + boost);
		}

		// Runs until OnGameOver stops it; each tick checks the toggle, the Playing state and the
		// tutorial, so the loop simply idles while paused or between waves.
		while (true) {
			yield return new WaitForSeconds(period);
			if (Data.AutoAttackOn) {
				if (State.Equals(GameState.Playing) && mTutorialStep.Equals(0)) {
					_hero.Attack();
				}
			}
		}
	}

	private IEnumerator OnBetweenWaves()
	{
		//delay
		yield return new WaitForSeconds(1f);

		// The hero may have died during the one-second delay, in which case no card popup opens.
		if (mState != GameState.GameOver) {
			_cardSelectPopup.Open(mMode, mBuffs, (card) => {
				StartCoroutine(CoOnCardSelected(card));
			});
		}
	}

	private IEnumerator CoOnCardSelected(Card card) 
	{
		yield return new WaitForSeconds(Const.Animation.CardPopupCloseAfterDelay);

		//add buff
		var buffType = card.buff;
		if (mMode.Equals(GameMode.Stage)) {
			// Stage mode places the card in the next slot, using the count before this buff is
			// added.
			_ui.AddSelectedBuffCard(buffType, mBuffs.Count);
		}
		else if (mMode.Equals(GameMode.SoulTower)) {
			// Soul tower shows a count per type: existing copies plus this one, computed before
			// mBuffs.Add.
			var count = mBuffs.FindAll(x => x.Equals(buffType)).Count + 1;
			_ui.UpdateSelectedBuffCardCount(buffType, count);
		}
		mBuffs.Add(buffType);
		// The sum covers every pick of this type, not just the new card.
		var buffSum = Calc.GetSumOfBuffValues(mBuffs, buffType);
		mBuffSums[buffType] = buffSum;

		// Only the listed types reach the hero; an Attack buff also changes pet damage, since pet
		// damage is derived from the Attack buff sum. Other types only update mBuffSums.
		switch (buffType) {
		case BuffType.Attack:
		case BuffType.Defense:
		case BuffType.Heal:
		case BuffType.Bloodsucking:
		case BuffType.Push:
			_hero.OnBuffAdded(buffType, mSpec, buffSum);
			if (buffType.Equals(BuffType.Attack)) {
				SetPetDamage();
			}
			break;
		case BuffType.Gold:
			_hero.OnBuffAdded(buffType, mSpec, buffSum);
			break;
		}

		//play event
		yield return new WaitForSeconds(Const.Animation.BuffApplyDuration);	

		//hide all missiles
		DestroyAllMissilesOnFields();

		CameraController.Inst.enabled = false;

		if (mMode.Equals(GameMode.SoulTower)) {
			CameraController.Inst.FadeOutIn();
		}

		_hero.Move();

		// Ends with WaitAndStartNextWave, which sets Playing again.
		StartCoroutine(WaitAndStartNextWave());
	}

	private void OnPause()
	{
		// A zero time scale freezes the scaled-time coroutines, auto-attack and meteor timers,
		// while the popup is open.
		SetTimeScale(0f);

		_pausePopup.Open(() => {
			SetState(GameState.Playing);
		}, () => {
			// Toggle and speed-up values are written to the database in one transaction before
			// leaving the scene.
			DataMgr.Inst.RunInTransaction(() => {
				Data.SetAutoAttackOn(Data.AutoAttackOn, dbSync: true);
				Data.SetGameSpeedUpOn(Data.GameSpeedUpOn, dbSync: true);
				Data.SetGameSpeedUpRemainTime(Data.GameSpeedUpRemainTime, dbSync: true);
			});

			Util.LoadScene(Util.SceneType.Main);
		});
	}

	private IEnumerator OnGameOver(GameOverType gameoverType)
	{
		SetPetFade(false);
		// Time scale is reset so the game-over delays run at normal speed even if speed-up or
		// pause was active.
		SetTimeScale(1f);

		int gold = 0;
		int diamond = 0;
		int bonusGold = 0;
		//set gold, diamond to reward.
		if (mMode.Equals(GameMode.Stage)) {
			gold = (int) mGold;
			// Bonus is run gold times mSpec.gold, capped so saved gold plus run gold plus bonus
			// stays within maxGold. Example: maxGold 1000, saved 900, run 80, mSpec.gold 0.5 gives
			// 40 against room of 1000 - 900 - 80 = 20, so bonus is 20.
			bonusGold = Mathf.Min(Util.Float2Int((int) mGold * mSpec.gold), Const.Setting.maxGold - (int) Data.Gold - (int) mGold);

			// Diamonds are given only for winning the stage that equals Data.TargetStage.
			if (gameoverType.Equals(GameOverType.Victory) && mStage.stageNum.Equals((int)Data.TargetStage)) {
				diamond = Const.Stage.RewardDiamond;
            } else {
				diamond = 0;
			}

			if (gameoverType.Equals(GameOverType.Victory)) {
				SocialMng.instance.PostScore("LEADERBOARD_ID_STAGES", mStage.stageNum);
			}
		}
		//dungeon
		else if (mMode.Equals(GameMode.Dungeon)) {
			if(gameoverType.Equals(GameOverType.Victory)) {
				try {
					var record = Data.GetDungeonRecord(mStage.dungeonId);
					if (record != null) {
						// Dungeon gold comes from the record and is capped to the room left under
						// maxGold.
						gold = Mathf.Min(record.rewardGold, Const.Setting.maxGold - (int) Data.Gold);
						diamond = record.rewardDiamond;
					}
				}
				catch(System.Exception ex) {
					debug.LogError(ex);
				}
			}
			else {
				gold = 0;
				diamond = 0;
			}
		}
		//soul tower
		else if (mMode.Equals(GameMode.SoulTower)) {
			gold = 0;
			diamond = 0;
		}

		StopCoroutine(mAutoAttackCoroutine);
		if (mSpeedUpTimeCoroutine != null) StopCoroutine(mSpeedUpTimeCoroutine);

		// Floor reached is beginFloor + WaveNumber - 1: beginning at 10 and losing on wave 3 gives
		// lastFloor 12 and clearTopFloor 11. Other modes give 0, and -1 on defeat.
		var lastFloor = mMode.Equals(GameMode.SoulTower) ? mStage.beginFloor + _stageController.WaveNumber - 1 : 0;
		var clearTopFloor = gameoverType.Equals(GameOverType.Victory) ? lastFloor : lastFloor - 1;

		// Read from Data.TopClearFloor before Data.OnGameOver saves the record.
		var newClearFloorCount = clearTopFloor - Data.TopClearFloor;

		//save record
		List<QuestRecord> newlyCompleteQuestList;
		Data.OnGameOver(mStage, gameoverType, gold + bonusGold, diamond, out newlyCompleteQuestList, lastFloor);
		if (newlyCompleteQuestList != null && newlyCompleteQuestList.Count > 0) {
			var quest = newlyCompleteQuestList[0];
			// Only the first newly completed quest is shown.
			var msg = string.Format("[{0}] {1}", Lang.Get("quest_complete_noti_msg"), QuestItemView.GetConditionText(quest.questType, quest.criteria));
			_ui.ShowQuestNoti(msg);

            // Completing quest 2, 8 or 18 sets a condition flag through Util.
            var exist = newlyCompleteQuestList.Exists(x => x.id.Equals(2) || x.id.Equals(8) || x.id.Equals(18));
            if (exist) Util.SetReviewRequestConditionSatisfied(satisfied:true);
		}

		//soul tower post leaderboard score
		if (mMode.Equals(GameMode.SoulTower)) {
			SocialMng.instance.PostScore("LEADERBOARD_ID_TOWER_FLOORS", clearTopFloor);
		}

		AnalyticsMgr.OnGameOver(mStage, gameoverType, gold + bonusGold, diamond, lastFloor);

		// Defeat waits its own delay before the result popup.
		var popupOpenDelay = gameoverType.Equals(GameOverType.Defeat) ? Const.Animation.DefaeatPopupOpenDelay : Const.Animation.PopupOpenDelay;

		//wait popup open delay
		yield return new WaitForSeconds(popupOpenDelay);

		_stageController.OnGameOver(gameoverType);

		//popup
		_gameoverPopup.Open(mMode, gameoverType, gold, bonusGold, diamond, newClearFloorCount, SoulTowerPopup.IsAllClear, () => {
			Util.LoadScene(Util.SceneType.Main);
		}, () => {
			Util.LoadScene(Util.SceneType.Game);
		}, () => {
			if (mStage.mode.Equals(GameMode.Stage)) {
				Data.SetStageMode(mStage.stageNum + 1);
				Util.LoadScene(Util.SceneType.Game);
			}
			else if (mStage.mode.Equals(GameMode.SoulTower)) {
                Data.SetSoulTowerMode(SoulTowerPopup.GetTargetFloor());
				Util.LoadScene(Util.SceneType.Game);
			}
		});

		_ui.SetTutorialStep(0);
	}

	/// <summary>
	/// Waits two seconds, lets the camera follow for two seconds while the background moves, then
	/// fixes the camera and resumes, which takes the BetweenWaves branch of OnPlaying.
	/// </summary>
	private IEnumerator WaitAndStartNextWave()
	{
		yield return new WaitForSeconds(2f);

		CameraController.Inst.enabled = true;
		StageController.Inst.MoveBackground(2f);

		yield return new WaitForSeconds(2f);

		CameraController.Inst.enabled = false;
		CameraController.Inst.FixPosition();

		SetState(GameState.Playing);
	}

	private void OnHeroDie()
	{
		SetState(GameState.GameOver);
	}

	/// <summary>
	/// Fills the gauge, stops the hero's wave activity and hides the pet; a boss wave ends the
	/// game, any other wave opens the card phase.
	/// </summary>
	private void OnWaveClear(bool isBossWave, int waveNumber)
	{
		//set gauge full.
		if (mMode.Equals(GameMode.Stage)) {
			_ui.UpdateWaveGauge(waveNumber, 1f);
		}

		_hero.OnWaveActivated(false);

		SetPetFade(false);

		if (isBossWave) {
			SetState(GameState.GameOver);
		}
		else {
			SetState(GameState.BetweenWaves);
		}

        if (mStage.mode.Equals (GameMode.Stage) && mStage.stageNum.Equals (1)) {
            AnalyticsMgr.OnFirstStageWaveClear (waveNumber);
        }
    }

	private void OnEnemyDie(Enemy enemy)
	{
		// Stage mode pays on death, except the treasure goblin, which pays on each hit in
		// OnEnemyHurt instead.
		if (mMode.Equals(GameMode.Stage) && enemy.CheckEnemyId(EnemyId.GoblinTreasure) == false) {
			EarnGoldFromEnemy(enemy);
		}
	}

	void OnEnemyHurt(Enemy enemy, int damage) 
	{
		// Treasure goblin hits pay gold and are not forwarded to the hero; any other hit goes to
		// the hero.
		if (enemy.CheckEnemyId(EnemyId.GoblinTreasure)) {
			EarnGoldFromEnemy(enemy);
		}
		else {
			_hero.OnEnemyHurt(enemy, damage);
		}
	}

	void EarnGoldFromEnemy(Enemy enemy)
	{
		var earnedGold = mSpec.CalcGold(enemy.Gold, mBuffSums[BuffType.Gold]);

		// Clamp: saved 990, run 5, earned 20, maxGold 1000 gives 1015, so earned drops to 5; at
		// the cap earned drops to 0 or less and nothing is added.
		var newGold = (int) Data.Gold + (int) mGold + earnedGold;
		if (newGold > Const.Setting.maxGold) {
			earnedGold -= newGold - Const.Setting.maxGold;
		}

		if (earnedGold > 0) {
			SetGold((int) mGold + earnedGold);

			_ui.ShowGoldFloatingText(earnedGold);
		}
	}

	// return all missiles to the pool
	void DestroyAllMissilesOnFields() 
	{		
		// FindObjectsOfType only returns active objects, so missiles already back in the pool are
		// not touched again.
		var objects = FindObjectsOfType(typeof(Missile));
		foreach (var obj in objects) {
			Util.DestroyPooledObject (((Missile) obj).gameObject);
		}
	}

	public void OnPauseButtonClicked()
	{
		if (mState == GameState.Playing) {
			SetState(GameState.Pause);
		}
	}

	public void OnAttackButtonClicked()
	{
		if (State == GameState.Playing) {
			var attackSuccess = _hero.Attack();

			if (attackSuccess && mTutorialStep == 1) {
				// The tutorial moves from step 1 to 2 only on an attack that succeeded.
				_ui.SetTutorialStep(++mTutorialStep);
			}
		}
	}

	public void OnPushButtonClicked()
	{
		if (State == GameState.Playing && !_pushCooltimeUI.OnCooltime) {
			var pushSuccess = _hero.Push();
			if (pushSuccess) {
				// The cooldown starts only after a push that succeeded.
				_pushCooltimeUI.StartCooltime(Const.Attack.PushCooltime);

				if (mTutorialStep == 2) {
					_ui.SetTutorialStep(++mTutorialStep);
				}
			}
		}
	}

	public void OnSkillButtonClicked()
	{
		if (State == GameState.Playing) {
			int cost;
			var doSkill = _hero.DoSkill(out cost);
			
			if (doSkill) {
				_ui.ShowSkillCostFloatingText(cost);

				if (mTutorialStep == 3) {
					// Finishing the skill step ends the tutorial and saves its completion.
					mTutorialStep = 0;
					_ui.SetTutorialStep(0);
					Data.SetTutorialComplete(true, true);
				}
			}
		}
	}

	public void OnAutoAttackToggleChanged(bool isOn)
	{
		_ui.UpdateAutoAttackUI(isOn, false);
		Data.SetAutoAttackOn(isOn);
	}

	public void OnSpeedUpToggleChanged(bool isOn)
	{
		if (isOn) {
			// With time left or infinite speed-up the toggle just turns on; otherwise the purchase
			// popup opens.
			if (Data.InfiniteSpeedUp || Data.GameSpeedUpRemainTime > 0) {
				Data.SetGameSpeedUpOn(true);
				UpdateSpeedUpUI(false);

				SetCurrentTimeScale();
			}
			else {
				UpdateSpeedUpUI(true);
				_gameSpeedUpPopup.Open(() => {
					StopCoroutine(mSpeedUpTimeCoroutine);
					UpdateSpeedUpUI(true);

					SetCurrentTimeScale();
				}, (diaCost, speedUpTime) => {
					var result = Data.GameSpeedUp(diaCost, speedUpTime);
					if (result) {
						UpdateSpeedUpUI(true);
					}
					else {
						FloatingText.ShowNoti("game speed up failed..");
					}

					SetCurrentTimeScale();
				}, () => {
					SetCurrentTimeScale();
				});

				// Set after Open so the game is frozen while the popup is up; each popup callback
				// restores the scale via SetCurrentTimeScale.
				SetTimeScale(0f);
			}
		}
		else {
			Data.SetGameSpeedUpOn(false);
			UpdateSpeedUpUI(false);

			SetCurrentTimeScale();
		}
	}

	/// <summary>
	/// Each scroll can be used once per session; these flags are never cleared here.
	/// </summary>
	private bool useScrollHeal;
	private bool useScrollMeteor;

	/// <summary>
	/// 치료 스크롤 버튼 클릭
	/// </summary>
	public void OnHealScrollClicked()
	{
		var scrollId = ScrollId.Heal;
		// Matches the checks in UpdateScrollButtons, plus the hero's own scroll check.
		var ableToUse = State.Equals(GameState.Playing) && _hero.AbleToScroll(scrollId) && Data.GetScrollCount(scrollId) > 0 && !useScrollHeal;
		if (ableToUse) {
			var success = Data.UseScroll(scrollId);
			if (success) {
				_hero.DoScrollheal();
				useScrollHeal = true;

				UpdateScrollButtons();
			}
		}
	}

	/// <summary>
	/// 메테오 스크롤 버튼 클릭
	/// </summary>
	public void OnMeteorScrollClicked()
	{
		var scrollId = ScrollId.Meteor;
		var ableToUse = State.Equals(GameState.Playing) && _hero.AbleToScroll(scrollId) && Data.GetScrollCount(scrollId) > 0 && !useScrollMeteor;
		if (ableToUse) {
			var success = Data.UseScroll(scrollId);
			if (success) {
				StartCoroutine(CoMeteorAttack());
				useScrollMeteor = true;

				UpdateScrollButtons();
			}
		}
	}

	private IEnumerator CoMeteorAttack()
	{
		// Fires MeteorAttackCount strikes, each after MeteorAttackPeriod scaled seconds, using one
		// RangeAttack set up with a meteor damage info.
		_meteorObj.SetActive(true);
		var rangeAttack = _meteorObj.GetComponentInChildren<RangeAttack>();
		rangeAttack.SetDamageInfo (new DamageMeteor ());

		for (int idx = 0; idx < Const.Scroll.MeteorAttackCount; ++idx) {
			yield return new WaitForSeconds(Const.Scroll.MeteorAttackPeriod);
			rangeAttack.DoAttack();
		}
	}

	private void SetGold(int gold)
	{
		this.mGold = gold;

		// The display always shows saved plus run gold.
		_ui.UpdateGoldText((int) Data.Gold + (int) mGold);
	}

	private void RandomizeObscuredVars()
	{
		mGold.RandomizeCryptoKey();

		// Reschedules itself by name, reading the period fresh each time.
		Invoke("RandomizeObscuredVars", Const.Setting.GetCryptoKeyRandomizePeriod());
	}

	void SetCurrentTimeScale()
	{
		// Speed applies only when the toggle is on and there is infinite speed-up or time
		// remaining; otherwise 1.
		var timeScale = Data.GameSpeedUpOn && (Data.InfiniteSpeedUp || Data.GameSpeedUpRemainTime > 0) ? Const.Setting.SpeedUpGameSpeed : 1;
		SetTimeScale(timeScale);
	}

	void SetTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	IEnumerator CoUpdateSpeedUpTime()
	{
		while (true) {
			yield return new WaitForSeconds(Const.Setting.SpeedUpGameSpeed);

			// The countdown holds while any popup is open; each tick removes one unit, and at zero
			// it writes both values with the extra true argument and turns speed-up off.
			if (Data.GameSpeedUpOn && Data.GameSpeedUpRemainTime > 0 && _popupMgr.Peek() == null && !Data.InfiniteSpeedUp) {
				var remainTime = Data.GameSpeedUpRemainTime - 1;
				if (remainTime > 0) {
					Data.SetGameSpeedUpRemainTime(remainTime);
					UpdateSpeedUpUI(false);
				}
				else {
					Data.SetGameSpeedUpRemainTime(remainTime, true);
					Data.SetGameSpeedUpOn(false, true);

					UpdateSpeedUpUI(true);
					SetCurrentTimeScale();
				}
			}
		}
	}

	void UpdateSpeedUpUI(bool forced)
	{
		_ui.UpdateSpeedUpUI(Data.GameSpeedUpOn, Data.GameSpeedUpRemainTime, forced, Data.InfiniteSpeedUp);
	}

	#region Scroll

	private void UpdateStageText()
	{
		var innerText = string.Empty;
		switch (mMode) {
		case GameMode.Stage:
			innerText = string.Format("{0} {1}", Lang.Get("game_stage"), mStage.stageNum);
			break;

		case GameMode.Dungeon:
			innerText = string.Format("{0} ({1})", Lang.Get("dungeon_popup_title"), Lang.Get(Data.GetBoss(mStage.bossId).stringId));
			break;

		case GameMode.SoulTower:
			var strFloor = Lang.Get("soultower_popup_title") + " " + Lang.Get("soultower_popup_n_floor");
			// Same floor formula as lastFloor in OnGameOver.
			var floor = mStage.beginFloor + _stageController.WaveNumber - 1;
			innerText = string.Format(strFloor, floor);
			break;
		default:
			return;
		}

		_ui.SetStageText(innerText);
	}

	private void UpdateScrollButtons()
	{
		var tutorialOn = mTutorialStep.Equals(0);

		var isPlaying = State.Equals(GameState.Playing);
		var ableToHeal = Data.GetScrollCount(ScrollId.Heal) > 0 && !useScrollHeal && tutorialOn && isPlaying;
		_ui.UpdateScrollButton(ScrollId.Heal, ableToHeal);

		var ableToMeteor = Data.GetScrollCount(ScrollId.Meteor) > 0 && !useScrollMeteor && tutorialOn && isPlaying;
		_ui.UpdateScrollButton(ScrollId.Meteor, ableToMeteor);
	}

	#endregion

	#region Pet

	private Pet mPet;

	private Pet CreatePet()
	{
		Pet pet = null;

		// int.MinValue marks no equipped pet; an equipped pet also needs a level above 0.
		if (Data.EquippedPetId != int.MinValue && Data.GetPetLevel ((PetId)Data.EquippedPetId) > 0) {
			PetId petId = (PetId) Data.EquippedPetId;

			var petName = string.Empty;


			if(petId.Equals(PetId.Target1))
			{
				petName = "Pet01";
			}
			else if(petId.Equals(PetId.Target2))
			{
				petName = "Pet02";
			}
			else if(petId.Equals(PetId.Target3))
			{
				petName = "Pet03";
			}
			else if(petId.Equals(PetId.Splash1))
			{
				petName = "Pet11";
			}
			else if(petId.Equals(PetId.Splash2))
			{
				petName = "Pet12";
			}
			else if(petId.Equals(PetId.Splash3))
			{
				petName = "Pet13";
			}

			if(string.IsNullOrEmpty(petName) == false)
			{
				// The pet object is taken from the pool by prefab name; an unlisted PetId leaves
				// pet null.
				var petObj = PoolMgr.Get(petName);
				if(petObj !=null)
				{
					pet = petObj.GetComponent<Pet>();
				}
			}
		}

		return pet;
	}

	private void SetPetDamage()
	{
		if (mPet != null) {
			var petValue = Calc.GetPetValue((PetId) Data.EquippedPetId);
			// Hero damage from mSpec.CalcDamage with the current Attack buff sum, scaled by the
			// pet's value and clamped to at least 1.
			var petDamage = Util.Float2Int(mSpec.CalcDamage(0, mBuffSums[BuffType.Attack]) * petValue);

			if (petDamage <= 0) {
				petDamage = 1;
			}

			mPet.SetDamage(petDamage);
		}
	}

	private void SetPetPosition()
	{
		if (mPet != null) {
			// The pet floats 2 world units above the hero.
			mPet.transform.position = _hero.transform.position + new Vector3(0f, 2f, 0f);
		}
	}

	private void SetPetFade(bool fadeIn, float duration = 1f)
	{
		if (mPet != null) {
			if (fadeIn) {
				mPet.FadeIn(duration);
			}
			else {
				mPet.FadeOut(duration);
			}
		}
	}

	#endregion
}
