using System;
using System.Collections.Generic;
using JS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // The "Game" scene (the battle): GameController with its popups (card select, pause, game over,
    // speed-up), the HUD (GameUIMgr), the hero at (0, 0) with its sensors and attacks (and, moving
    // with it, the missile remover ahead and the enemy kill sensor behind), the stage controller
    // whose map point sensor runs through the maps, the meteor of the meteor scroll (on the camera,
    // so it covers the view), the main camera, the pool, one PopupManager, the fly-effect creator
    // and "FloatingTextCanvas". Built as MainScene is: objects named after the fields that point at
    // them, popups inactive, the rest blank placeholders (Placeholders), the inspector's wiring done
    // as persistent listeners. Register also sets the project's layer collision table.
    public static class GameScene
    {
        public const string Name = "Game";

        private const int LayerCount = 8;

        // The layer pairs that collide; every other pair is ignored.
        private static readonly string[,] CollidingLayers =
        {
            { "MapPointSensor", "MapPoint" },
            { "HeroSensor", "HeroDamaged" },
            { "DamagingToEnemy", "EnemyDamaged" },
            { "DamagingToHero", "HeroDamaged" },
            { "DamagingToEnemy", "DamagingToHero" },
            { "Default", "DamagingToEnemy" },
            { "Default", "DamagingToHero" },
        };

        public static void Register()
        {
            SceneManager.RegisterScene(Name, Build);
            for (int a = 0; a < LayerCount; a++)
            {
                for (int b = a; b < LayerCount; b++)
                {
                    Physics2D.IgnoreLayerCollision(a, b);
                }
            }
            for (int i = 0; i < CollidingLayers.GetLength(0); i++)
            {
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(CollidingLayers[i, 0]), LayerMask.NameToLayer(CollidingLayers[i, 1]), false);
            }
        }

        private static void Build()
        {
            var shared = new Dictionary<Type, UnityEngine.Object>();

            shared[typeof(PopupManager)] = new GameObject("PopupManager").AddComponent<PopupManager>();
            new GameObject("PoolMgr").AddComponent<PoolMgr>();
            // Where CameraController keeps it: 160 design pixels left of the hero.
            Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(-1.6f, 0f, 0f);
            camera.gameObject.AddComponent<CameraController>();
            GameObject meteor = BuildMeteor(camera.transform);

            GameController controller = new GameObject("GameController").AddComponent<GameController>();
            Hero hero = BuildHero();
            StageController stage = BuildStageController();

            Transform canvas = MainScene.NewCanvas("Canvas");
            GameUIMgr ui = BuildUI(canvas, controller);
            // A picked card's particles show in the overlay world, as in Main.
            Placeholders.Child<ParticlesDisplayer>(canvas, "ParticlesDisplayer");
            MainScene.BuildOverlayParticles();

            Transform popups = MainScene.NewCanvas("PopupCanvas");
            CardSelectPopup cardSelect = MainScene.NewPopup<CardSelectPopup>(popups, "_cardSelectPopup", shared);
            PausePopup pause = MainScene.NewPopup<PausePopup>(popups, "_pausePopup", shared);
            GameOverPopup gameover = MainScene.NewPopup<GameOverPopup>(popups, "_gameoverPopup", shared);
            GameSpeedUpPopup speedUp = MainScene.NewPopup<GameSpeedUpPopup>(popups, "_gameSpeedUpPopup", shared);
            SetTimerGauge(cardSelect);
            SetTimerGauge(gameover);

            Placeholders.Child<FlyEffectCreator>(MainScene.NewCanvas("FlyEffectCanvas"), "FlyEffectCreator");
            MainScene.NewCanvas("FloatingTextCanvas");

            // GameController's popups and PopupManager come from shared.
            Inspector.Set(controller, "_ui", ui);
            Inspector.Set(controller, "_hero", hero);
            Inspector.Set(controller, "_stageController", stage);
            Inspector.Set(controller, "_meteorObj", meteor);
            foreach (Component root in new Component[] { camera, controller, hero, stage, canvas, popups })
            {
                Placeholders.FillTree(root.gameObject, shared);
            }

            // The handlers the inspector wires. The battle popups close through their own buttons
            // (a card, resume, home, cancel): they have no close button.
            foreach (Popup popup in new Popup[] { cardSelect, pause, gameover, speedUp })
            {
                popup.GetComponent<PopupController>().closeButton.gameObject.SetActive(false);
            }
            cardSelect.GetComponent<PopupController>().backKeyPressable = false;
            MainScene.Wire(MainScene.NewButton(pause, "_resumeBtn"), pause.OnResumeClicked);
            MainScene.Wire(MainScene.NewButton(pause, "_homeBtn"), pause.OnHomeClicked);
            OnBackKeyPressed(pause).AddPersistentListener(pause.OnResumeClicked);
            gameover.GetComponent<PopupController>().backKeyPressable = false;
            MainScene.Wire(Inspector.Get<Button>(gameover, "_homeBtn"), gameover.OnHomeButtonClicked);
            MainScene.Wire(Inspector.Get<Button>(gameover, "_retryBtn"), gameover.OnRetryButtonClicked);
            MainScene.Wire(Inspector.Get<Button>(gameover, "_nextBtn"), gameover.OnNextButtonClicked);
            MainScene.Wire(Inspector.Get<Button>(gameover, "_adBtn"), gameover.OnAdButtonClicked);
            // _speedUpProductButton is a placeholder, as the shop's: IAPProductButton.Init wires it.
            MainScene.Wire(Inspector.Get<Button>(speedUp, "_openByAdBtn"), speedUp.OnGameSpeedUpByAdClicked);
            MainScene.Wire(MainScene.NewButton(speedUp, "_openByDiaBtn"), speedUp.OnGameSpeedUpByDiaClicked);
            MainScene.Wire(MainScene.NewButton(speedUp, "_cancelBtn"), speedUp.OnCancel);
            OnBackKeyPressed(speedUp).AddPersistentListener(speedUp.OnCancel);
        }

        // ---- parts ----

        // The hero and its parts; the rest (_renderer, the RangeAttack _pushAttack nothing fires)
        // are placeholders.
        private static Hero BuildHero()
        {
            // Its Rigidbody2D comes with it.
            Hero hero = new GameObject("_hero").AddComponent<Hero>();
            Transform root = hero.transform;

            // Hero.Init gives the animator the skin's controller.
            Inspector.Set(hero, "_animationEventListener", Placeholders.Child<AnimationEventListener>(root, "_animationEventListener"));

            GameObject sensor = Placeholders.ChildObject(root, "_damageSensor");
            sensor.layer = LayerMask.NameToLayer("HeroDamaged");
            sensor.tag = "Hero";
            Trigger(sensor, 1f, 2f);
            Inspector.Set(hero, "_damageSensor", sensor.AddComponent<DamageSensor>());

            Inspector.Set(hero, "_weaponPosition", Point(root, "_weaponPosition", 0.3f, 0f));
            Inspector.Set(hero, "_weaponChargingPosition", Point(root, "_weaponChargingPosition", 0.3f, 0f));
            Inspector.Set(hero, "_rangePosition", Point(root, "_rangePosition", 2.5f, 0f));
            Inspector.Set(hero, "_floatingTextPosition", Point(root, "_floatingTextPosition", 0f, 1.5f));

            Push push = Placeholders.Child<Push>(root, "_push");
            GameObject pushObj = Placeholders.ChildObject(push.transform, "_pushAttack");
            pushObj.layer = LayerMask.NameToLayer("DamagingToEnemy");
            pushObj.tag = "PushAttack";
            BoxCollider2D pushBox = Trigger(pushObj, 0.5f, 2f);
            Rigidbody2D pushBody = pushObj.AddComponent<Rigidbody2D>();
            PushAttack pushAttack = pushObj.AddComponent<PushAttack>();
            Inspector.Set(pushAttack, "_body", pushBody);
            Inspector.Set(pushAttack, "_collider", pushBox);
            pushObj.SetActive(false);
            Inspector.Set(push, "_pushAttack", pushAttack);
            EffectPush pushEffect = Placeholders.Child<EffectPush>(push.transform, "_effect");
            pushEffect.gameObject.SetActive(false);
            Inspector.Set(push, "_effect", pushEffect);
            Inspector.Set(hero, "_push", push);

            Shield shield = Placeholders.Child<Shield>(root, "_shield");
            GameObject shieldEffect = null;
            Engine.BuildAssets(() => shieldEffect = new GameObject("_effectPrefab"));
            Inspector.Set(shield, "_effectPrefab", shieldEffect);
            Inspector.Set(hero, "_shield", shield);

            MissileLauncher launcher = Placeholders.Child<MissileLauncher>(root, "_missileLauncher");
            launcher.transform.localPosition = new Vector3(1f, 0.5f, 0f);
            Inspector.Set(hero, "_missileLauncher", launcher);

            // Shown by the heal scroll; its particles end and it hides itself.
            GameObject heal = Placeholders.ChildObject(root, "_scrollHealEffect");
            heal.SetActive(false);
            heal.AddComponent<Effect>();
            ParticleSystem.MainModule particles = heal.AddComponent<ParticleSystem>().main;
            particles.loop = false;
            particles.duration = 1f;
            Inspector.Set(hero, "_scrollHealEffect", heal);

            // Missiles that fly this far ahead of the hero go back to their pool.
            GameObject remover = Placeholders.ChildObject(root, "MissileRemover");
            remover.transform.localPosition = new Vector3(14f, 0f, 0f);
            remover.tag = "MissileRemover";
            Trigger(remover, 1f, 20f);
            // Enemies that get past the hero (the GoblinTreasure runs by) die off the view's left edge.
            GameObject killer = Placeholders.ChildObject(root, "EnemyKillSensor");
            killer.transform.localPosition = new Vector3(-9f, 0f, 0f);
            killer.layer = LayerMask.NameToLayer("DamagingToEnemy");
            Trigger(killer, 1f, 20f);
            killer.AddComponent<EnemyKillSensor>();
            return hero;
        }

        // Enemies spawn at x = 8; the maps are placed at the start point.
        private static StageController BuildStageController()
        {
            StageController stage = new GameObject("_stageController").AddComponent<StageController>();
            stage.transform.position = new Vector3(-1.6f, 0f, 0f);
            Inspector.Set(stage, "_spawnPoint", Point(stage.transform, "_spawnPoint", 9.6f, 0f));
            Inspector.Set(stage, "_mapStartPoint", Point(stage.transform, "_mapStartPoint", 0f, 0f));
            // Its Rigidbody2D comes with it; it makes its box a trigger itself.
            GameObject sensor = Placeholders.ChildObject(stage.transform, "_mapPointSensor");
            sensor.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
            Inspector.Set(stage, "_mapPointSensor", sensor.AddComponent<MapPointSensor>());
            return stage;
        }

        // The meteor scroll's effect, hidden: its animation turns each meteor into its sub effect
        // (0.4 s apart) and EffectScroll then hides it; GameController makes the RangeAttack hit
        // meanwhile. The meteors (EffectScroll's fields) are placeholders.
        private static GameObject BuildMeteor(Transform parent)
        {
            GameObject meteor = Placeholders.ChildObject(parent, "_meteorObj");
            meteor.SetActive(false);
            var clip = new AnimationClip("meteor", 2f);
            for (int i = 1; i <= 4; i++)
            {
                clip.AddEvent(new AnimationEvent { functionName = "ActivateMeteorSub0" + i, time = 0.4f * i });
            }
            var animatorController = new RuntimeAnimatorController("meteor");
            animatorController.AddClip(null, clip);
            meteor.AddComponent<Animator>().runtimeAnimatorController = animatorController;
            meteor.AddComponent<EffectScroll>();

            GameObject range = Placeholders.ChildObject(meteor.transform, "RangeAttack");
            BoxCollider2D box = Trigger(range, 40f, 20f);
            Inspector.Set(range.AddComponent<RangeAttack>(), "_collider", box);
            return meteor;
        }

        // The HUD. Each battle button holds its label, its cooltime gauge and, last, its dim.
        private static GameUIMgr BuildUI(Transform canvas, GameController controller)
        {
            GameUIMgr ui = Placeholders.Child<GameUIMgr>(canvas, "_ui");
            Transform root = ui.transform;

            Inspector.Set(ui, "_heroHpBar", NewHpBar(root, "_heroHpBar"));
            Inspector.Set(ui, "_shieldHpBar", NewHpBar(root, "_shieldHpBar"));
            HpBar bossHpBar = NewHpBar(root, "_bossHpBar");
            bossHpBar.gameObject.SetActive(false);
            Inspector.Set(ui, "_bossHpBar", bossHpBar);

            Inspector.Set(ui, "_equipments", MainScene.NewEquipped(root));

            // The stage mode's wave bars (up to 4 waves), each with its gauge.
            GameObject stageBars = Placeholders.ChildObject(root, "_stageBars");
            var bars = new GameObject[4];
            var gauges = new Image[bars.Length];
            for (int i = 0; i < bars.Length; i++)
            {
                bars[i] = Placeholders.ChildObject(stageBars.transform, "_wavesBarList[" + i + "]");
                gauges[i] = NewGauge(bars[i].transform, "_waveGauges[" + i + "]");
            }
            Inspector.Set(ui, "_stageBars", stageBars);
            Inspector.Set(ui, "_wavesBarList", bars);
            Inspector.Set(ui, "_waveGauges", gauges);

            // The soul tower's buff counts: a card per buff but Gold.
            GameObject cardFrame = Placeholders.ChildObject(root, "_selectedCardFrame");
            int buffs = Enum.GetValues(typeof(BuffType)).Length - 1;
            Inspector.Set(ui, "_selectedCards", MainScene.Children<Card>(cardFrame.transform, "_selectedCards", buffs));
            Inspector.Set(ui, "_selectedCardCounts", MainScene.Children<Text>(cardFrame.transform, "_selectedCardCounts", buffs));
            Inspector.Set(ui, "_selectedCardFrame", cardFrame);

            var sprites = new Sprite[3];
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i] = new Sprite("_tutorialSprites[" + i + "]", new Rect(0f, 0f, 100f, 100f));
            }
            Inspector.Set(ui, "_tutorialSprites", sprites);
            GameObject tutorial = Placeholders.ChildObject(root, "_tutorial");
            Inspector.Set(ui, "_tutorialImg", Placeholders.Child<Image>(tutorial.transform, "_tutorialImg"));
            Inspector.Set(ui, "_tutorialText", Placeholders.Child<Text>(tutorial.transform, "_tutorialText"));
            tutorial.SetActive(false);
            Inspector.Set(ui, "_tutorial", tutorial);

            Toggle autoAttack = Placeholders.Child<Toggle>(root, "_autoAttackToggle");
            Inspector.Set(ui, "_autoAttackLabel", Placeholders.Child<Text>(autoAttack.transform, "_autoAttackLabel"));
            autoAttack.onValueChanged.AddPersistentListener(controller.OnAutoAttackToggleChanged);
            Inspector.Set(ui, "_autoAttackToggle", autoAttack);
            Toggle speedUp = Placeholders.Child<Toggle>(root, "_speedUpToggle");
            Inspector.Set(ui, "_speedUpLabel", Placeholders.Child<Text>(speedUp.transform, "_speedUpLabel"));
            speedUp.onValueChanged.AddPersistentListener(controller.OnSpeedUpToggleChanged);
            Inspector.Set(ui, "_speedUpToggle", speedUp);

            NotiPanel noti = Placeholders.Child<NotiPanel>(root, "_notiPanel");
            noti.gameObject.SetActive(false);
            Inspector.Set(ui, "_notiPanel", noti);
            GameObject bossWarning = Placeholders.ChildObject(root, "_bossWarning");
            bossWarning.SetActive(false);
            Inspector.Set(ui, "_bossWarning", bossWarning);

            Button attack = NewButton(ui, "_attackBtn", "_attackLabel", controller.OnAttackButtonClicked);
            Inspector.Set(controller, "_attackCooltimeUI", NewCooltime(attack, "_attackCooltimeUI"));
            Dim(ui, attack, "_attackDim");
            Button push = NewButton(ui, "_pushBtn", "_pushLabel", controller.OnPushButtonClicked);
            Inspector.Set(controller, "_pushCooltimeUI", NewCooltime(push, "_pushCooltimeUI"));
            Dim(ui, push, "_pushDim");
            Button skill = NewButton(ui, "_skillBtn", "_skillLabel", controller.OnSkillButtonClicked);
            Inspector.Set(controller, "_skillCooltimeUI", NewCooltime(skill, "_skillCooltimeUI"));
            Dim(ui, skill, "_skillDim");
            Dim(ui, NewButton(ui, "_pauseBtn", null, controller.OnPauseButtonClicked), "_pauseDim");
            Button heal = NewButton(ui, "_scrollHealBtn", "_scrollHealLabel", controller.OnHealScrollClicked);
            Dim(ui, heal, "_scrollHealDim");
            Inspector.Set(ui, "_scrollHealBtn", heal);
            Button meteor = NewButton(ui, "_scrollMeteorBtn", "_scrollMeteorLabel", controller.OnMeteorScrollClicked);
            Dim(ui, meteor, "_scrollMeteorDim");
            Inspector.Set(ui, "_scrollMeteorBtn", meteor);
            return ui;
        }

        // ---- helpers ----

        // An empty child at a local position.
        private static Transform Point(Transform parent, string name, float x, float y)
        {
            Transform point = Placeholders.ChildObject(parent, name).transform;
            point.localPosition = new Vector3(x, y, 0f);
            return point;
        }

        private static BoxCollider2D Trigger(GameObject go, float width, float height)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = true;
            return box;
        }

        // A filled image: a gauge showing its fillAmount.
        private static Image NewGauge(Transform parent, string name)
        {
            Image gauge = Placeholders.Child<Image>(parent, name);
            gauge.type = Image.Type.Filled;
            return gauge;
        }

        private static HpBar NewHpBar(Transform parent, string name)
        {
            HpBar bar = Placeholders.Child<HpBar>(parent, name);
            Inspector.Set(bar, "_gauge", NewGauge(bar.transform, "_gauge"));
            return bar;
        }

        private static void SetTimerGauge(Popup popup)
        {
            TimerGauge timer = Placeholders.Child<TimerGauge>(popup.transform, "_timerGauge");
            Inspector.Set(timer, "_gauge", NewGauge(timer.transform, "_gauge"));
            Inspector.Set(popup, "_timerGauge", timer);
        }

        private static CooltimeUIController NewCooltime(Button button, string name)
        {
            CooltimeUIController cooltime = Placeholders.Child<CooltimeUIController>(button.transform, name);
            cooltime.GetComponent<Image>().type = Image.Type.Filled;
            return cooltime;
        }

        // A HUD button with its label (if it has one), wired to the handler.
        private static Button NewButton(GameUIMgr ui, string name, string label, UnityAction handler)
        {
            Button button = Placeholders.Child<Button>(ui.transform, name);
            MainScene.Wire(button, handler);
            if (label != null)
            {
                Inspector.Set(ui, label, Placeholders.Child<Text>(button.transform, label));
            }
            return button;
        }

        // The dim over a button, its last child: while shown it takes the button's clicks.
        private static void Dim(GameUIMgr ui, Button button, string name)
        {
            Button dim = Placeholders.Child<Button>(button.transform, name);
            dim.interactable = false;
            Inspector.Set(ui, name, dim.gameObject);
        }

        private static UnityEvent OnBackKeyPressed(Popup popup)
        {
            return Inspector.Get<UnityEvent>(popup.GetComponent<PopupController>(), "m_OnBackKeyPressed");
        }
    }
}
