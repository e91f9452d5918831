using System;
using System.Collections.Generic;
using JS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // The "Main" scene (the hub): MainUIMgr with every popup it opens and their inner views and
    // popups, the stage selector, the fly-effect creator, "FloatingTextCanvas", the pool, the main
    // camera, one PopupManager and the overlay world OverlayParticles shows bosses and effects in.
    // Objects are named after the fields that point at them (elements of an array: field[i]).
    // Popups start inactive (PopupController.Open shows them). Shared references (the
    // PopupManager, popups several views open) point at the one object; the rest are blank
    // placeholders (Placeholders). Buttons the code leaves to the inspector are wired here to the
    // handler the code offers for them, as persistent listeners.
    public static class MainScene
    {
        public const string Name = "Main";

        public static void Register()
        {
            SceneManager.RegisterScene(Name, Build);
        }

        private static void Build()
        {
            var shared = new Dictionary<Type, UnityEngine.Object>();

            shared[typeof(PopupManager)] = new GameObject("PopupManager").AddComponent<PopupManager>();
            new GameObject("PoolMgr").AddComponent<PoolMgr>();
            // Floating texts place themselves through the main camera.
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";

            Transform canvas = NewCanvas("Canvas");
            Placeholders.Child<MainUIMgr>(canvas, "MainUIMgr");
            Placeholders.Child<StageSelector>(canvas, "StageSelector");
            Placeholders.Child<ParticlesDisplayer>(canvas, "ParticlesDisplayer");

            // Every popup, inactive, on a canvas of its own; the inner popups are siblings so they
            // show over the popup that opens them.
            Transform popups = NewCanvas("PopupCanvas");
            DungeonPopup dungeon = NewPopup<DungeonPopup>(popups, "_dungeonPopup", shared);
            SoulTowerPopup soulTower = NewPopup<SoulTowerPopup>(popups, "_soulTowerPopup", shared);
            PubPopup pub = NewPopup<PubPopup>(popups, "_pubPopup", shared);
            InventoryPopup inventory = NewPopup<InventoryPopup>(popups, "_inventoryPopup", shared);
            ShopPopup shop = NewPopup<ShopPopup>(popups, "_shopPopup", shared);
            MailboxPopup mailbox = NewPopup<MailboxPopup>(popups, "_mailboxPopup", shared);
            SettingPopup setting = NewPopup<SettingPopup>(popups, "_settingPopup", shared);
            QuestPopup quest = NewPopup<QuestPopup>(popups, "_questPopup", shared);
            ReviewPopup review = NewPopup<ReviewPopup>(popups, "_reviewPopup", shared);
            ExitPopup exit = NewPopup<ExitPopup>(popups, "_exitPopup", shared);
            LanguageChangePopup language = NewPopup<LanguageChangePopup>(popups, "_languageChangePopup", shared);
            BuyConfirmPopup buyConfirm = NewPopup<BuyConfirmPopup>(popups, "_buyConfirmPopup", shared);
            BuyGoldConfirmPopup buyGoldConfirm = NewPopup<BuyGoldConfirmPopup>(popups, "_buyGoldConfirmPopup", shared);
            BoxOpenConfirmPopup boxOpenConfirm = NewPopup<BoxOpenConfirmPopup>(popups, "_boxOpenConfirmPopup", shared);
            BoxOpenResultPopup boxOpenResult = NewPopup<BoxOpenResultPopup>(popups, "_boxOpenResultPopup", shared);
            LockPopup lockPopup = NewPopup<LockPopup>(popups, "_lockPopup", shared);

            Placeholders.Child<FlyEffectCreator>(NewCanvas("FlyEffectCanvas"), "FlyEffectCreator");
            NewCanvas("FloatingTextCanvas");
            BuildOverlayParticles();

            // What the code indexes or needs of a certain shape, before the placeholders.
            BuildSoulTower(soulTower, shared);
            BuildPub(pub);
            BuildInventory(inventory, shared);
            SetList<MailboxListView, MailboxItemView>(mailbox, "_listView", shared,
                cell => Wire(NewButton(cell, "_takeBtn"), cell.OnTakeButtonClicked));
            SetList<QuestListView, QuestItemView>(quest, "_listView", shared,
                cell => Wire(Inspector.Get<Button>(cell, "_takeBtn"), cell.OnTakeButtonClicked));
            var cells = new LanguageCell[Lang.supportedLanguages.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = Placeholders.Child<LanguageCell>(language.transform, "_languageCells[" + i + "]");
            }
            Inspector.Set(language, "_languageCells", cells);

            Placeholders.FillTree(canvas.gameObject, shared);
            Placeholders.FillTree(popups.gameObject, shared);

            // The handlers the inspector wires.
            Wire(Inspector.Get<Button>(dungeon, "_leftBtn"), dungeon.OnLeftBtnClicked);
            Wire(Inspector.Get<Button>(dungeon, "_rightBtn"), dungeon.OnRightBtnClicked);
            Wire(Inspector.Get<Button>(dungeon, "_enterBtn"), dungeon.OnEnterBtnClicked);
            OnClosed(dungeon).AddPersistentListener(dungeon.OnClosed);
            Wire(Inspector.Get<Button>(soulTower, "_enterBtn"), soulTower.OnEnterButtonClicked);
            OnClosed(mailbox).AddPersistentListener(mailbox.OnClosed);
            OnClosed(quest).AddPersistentListener(quest.OnClosed);
            BuildSetting(setting);
            foreach (LanguageCell cell in cells)
            {
                Wire(Inspector.Get<Button>(cell, "_button"), cell.OnSelected);
            }
            Wire(NewButton(review, "_goToReviewBtn"), review.OnGoToReviewClicked);
            Wire(NewButton(exit, "_yesBtn"), exit.OnYesClicked);
            Wire(NewButton(exit, "_noBtn"), exit.OnNoClicked);
            Wire(NewButton(buyConfirm, "_buyBtn"), buyConfirm.OnBuyButtonClicked);
            Wire(NewButton(buyGoldConfirm, "_buyBtn"), buyGoldConfirm.OnBuyButtonClicked);
            Wire(Inspector.Get<Button>(boxOpenConfirm, "_openByAdBtn"), boxOpenConfirm.OnOpenByAdClicked);
            Wire(NewButton(boxOpenConfirm, "_openByDiaBtn"), boxOpenConfirm.OnOpenByDiaClicked);
            Wire(NewButton(boxOpenResult, "_okBtn"), boxOpenResult.OnOkBtnClicked);
            Inspector.Get<UnityEvent>(boxOpenResult.GetComponent<PopupController>(), "m_OnBackKeyPressed")
                .AddPersistentListener(boxOpenResult.OnBackKeyPressed);
            OnClosed(lockPopup).AddPersistentListener(lockPopup.OnClosed);
        }

        // ---- parts ----

        private static void BuildSoulTower(SoulTowerPopup popup, Dictionary<Type, UnityEngine.Object> shared)
        {
            SetList<TowerListView, TowerFloorView>(popup, "_tower", shared,
                cell => Wire(Inspector.Get<Button>(cell, "_rewardBtn"), cell.OnRewardButtonClicked));
        }

        private static void BuildPub(PubPopup popup)
        {
            PubTabBar tabBar = Placeholders.Child<PubTabBar>(popup.transform, "_tabBar");
            Inspector.Set(tabBar, "tabPrefab", Prefab<PubTab>("PubTab"));
            Inspector.Set(popup, "_tabBar", tabBar);
        }

        private static void BuildInventory(InventoryPopup popup, Dictionary<Type, UnityEngine.Object> shared)
        {
            Transform root = popup.transform;

            // The three tabs show their content views (stat, equipment, skin).
            HeroStatTabContentView stat = Placeholders.Child<HeroStatTabContentView>(root, "_statTabContentView");
            Animator heroAnimator = Placeholders.Child<Animator>(stat.transform, "_heroAnimator");
            heroAnimator.gameObject.AddComponent<Image>();
            Inspector.Set(stat, "_heroAnimator", heroAnimator);
            Placeholders.FillObject(stat.gameObject, shared);
            Wire(Inspector.Get<Button>(stat, "_adBtn"), stat.OnAdBtnClicked);
            Inspector.Set(popup, "_statTabContentView", stat);

            EquipmentsView equipments = BuildEquipments(root, shared);
            Inspector.Set(popup, "_equipmentsView", equipments);

            SkinView skin = Placeholders.Child<SkinView>(root, "_skinView");
            SkinListView skinList = SetList<SkinListView, SkinItemView>(skin, "_skinListView", shared, cell =>
            {
                Wire(Inspector.Get<Button>(cell, "_wealthBuyButton"), cell.OnWealthBuyButtonClicked);
                Wire(Inspector.Get<Button>(cell, "_moneyBuyButton"), cell.OnMoneyBuyButtonClicked);
                Wire(NewButton(Inspector.Get<GameObject>(cell, "_unusedObj").transform, "_useBtn"), cell.OnUseButtonClicked);
            });
            Inspector.Set(skinList, "_contentRectTr", skinList.GetComponent<ScrollRect>().content);
            Inspector.Set(popup, "_skinView", skin);

            ToggleGroup group = Placeholders.ChildObject(root, "MainTabs").AddComponent<ToggleGroup>();
            var contents = new Component[] { stat, equipments, skin };
            var tabs = new Toggle[contents.Length];
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i] = Placeholders.Child<Toggle>(group.transform, "_mainTabs[" + i + "]");
                tabs[i].group = group;
                tabs[i].isOn = i == 0;
                contents[i].gameObject.SetActive(i == 0);
                tabs[i].onValueChanged.AddPersistentListener(contents[i].gameObject.SetActive);
            }
            Inspector.Set(popup, "_mainTabs", tabs);

            var statTypes = (StatType[])Enum.GetValues(typeof(StatType));
            var statViews = new StatView[statTypes.Length];
            for (int i = 0; i < statViews.Length; i++)
            {
                statViews[i] = Placeholders.Child<StatView>(stat.transform, "_statViews[" + i + "]");
                statViews[i].statType = statTypes[i];
                statViews[i].maxLevel = Calc.GetStatMaxLevel(statTypes[i]);
            }
            Inspector.Set(popup, "_statViews", statViews);

            // The spec panel, expanded (view 1) or collapsed (view 2); 11 lines each.
            GameObject specView1 = Placeholders.ChildObject(root, "_specView1");
            GameObject specView2 = Placeholders.ChildObject(root, "_specView2");
            specView2.SetActive(false);
            Inspector.Set(popup, "_specView1", specView1);
            Inspector.Set(popup, "_specView2", specView2);
            Inspector.Set(popup, "_spec", Children<Text>(specView1.transform, "_spec", 11));
            Inspector.Set(popup, "_spec2", Children<Text>(specView2.transform, "_spec2", 11));
            Toggle collapse = Placeholders.Child<Toggle>(root, "_collapseToggle");
            collapse.onValueChanged.AddPersistentListener(on => popup.OnCollapseToggleClicked());
            Inspector.Set(popup, "_collapseToggle", collapse);

            Inspector.Set(popup, "_equipments", NewEquipped(root));
        }

        private static EquipmentsView BuildEquipments(Transform parent, Dictionary<Type, UnityEngine.Object> shared)
        {
            EquipmentsView view = Placeholders.Child<EquipmentsView>(parent, "_equipmentsView");

            ItemTabBar tabBar = Placeholders.Child<ItemTabBar>(view.transform, "_tabBar");
            Inspector.Set(tabBar, "tabPrefab", Prefab<ItemTab>("ItemTab"));
            Inspector.Set(view, "_tabBar", tabBar);

            // Inventory reads its ScrollRect two levels up (scroll view > viewport > content).
            ScrollRect scroll = Placeholders.Child<ScrollRect>(view.transform, "InventoryScrollView");
            Transform viewport = Placeholders.ChildObject(scroll.transform, "Viewport").transform;
            Inventory items = Placeholders.Child<Inventory>(viewport, "_inventory");
            items.gameObject.AddComponent<GridLayoutGroup>();
            scroll.content = (RectTransform)items.transform;
            Inspector.Set(view, "_inventory", items);

            var boxTypes = (BoxType[])Enum.GetValues(typeof(BoxType));
            var boxes = new ItemBox[boxTypes.Length];
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i] = Placeholders.Child<ItemBox>(view.transform, "_itemBoxes[" + i + "]");
                Inspector.Set(boxes[i], "_boxType", boxTypes[i]);
                boxes[i].gameObject.AddComponent<Image>();
                Wire(boxes[i].gameObject.AddComponent<Button>(), boxes[i].OnBoxClicked);
            }
            Inspector.Set(view, "_itemBoxes", boxes);
            return view;
        }

        private static void BuildSetting(SettingPopup popup)
        {
            Inspector.Get<Slider>(popup, "_bgmSlider").onValueChanged.AddPersistentListener(value => popup.OnBgmVolumeChanged());
            Inspector.Get<Slider>(popup, "_soundSlider").onValueChanged.AddPersistentListener(value => popup.OnSoundVolumeChanged());
            Wire(Inspector.Get<Button>(popup, "_googleBtn"), popup.OnGoogleSignInClicked);
            Wire(NewButton(popup, "_saveBtn"), popup.OnSaveClicked);
            Wire(NewButton(popup, "_loadBtn"), popup.OnLoadClicked);
            Wire(NewButton(popup, "_languageBtn"), popup.OnLanguageChangeButtonClicked);
            OnClosed(popup).AddPersistentListener(popup.OnClosed);
        }

        // The overlay world: the dungeon bosses (one per dungeon, in the dungeon popup's order)
        // and the effects, all hidden until shown.
        internal static void BuildOverlayParticles()
        {
            Transform root = new GameObject("OverlayParticles").transform;
            Transform bosses = Placeholders.ChildObject(root, "DungeonBosses").transform;
            foreach (DungeonRecord record in Data.GetDungeonRecords())
            {
                Placeholders.ChildObject(bosses, "DungeonBoss" + record.id).SetActive(false);
            }
            foreach (string effect in new[] { "UpgradeEffect", "UpgradeEffectCollapsed", "ContinuousParticles" })
            {
                Placeholders.ChildObject(root, effect).SetActive(false);
            }
        }

        // ---- helpers ----

        internal static Transform NewCanvas(string name)
        {
            return new GameObject(name, typeof(RectTransform), typeof(Canvas)).transform;
        }

        // An inactive popup (PopupController comes with it), shared with every view that opens it
        // (GameScene's too).
        internal static T NewPopup<T>(Transform parent, string name, Dictionary<Type, UnityEngine.Object> shared) where T : Popup
        {
            GameObject go = Placeholders.ChildObject(parent, name);
            go.SetActive(false);
            T popup = go.AddComponent<T>();
            shared[typeof(T)] = popup;
            return popup;
        }

        // A TableViewController over a ScrollRect, with its cell template (hidden) made of TCell.
        private static TView SetList<TView, TCell>(Component owner, string field, Dictionary<Type, UnityEngine.Object> shared,
            Action<TCell> wireCell) where TView : Component where TCell : Component
        {
            TView view = Placeholders.Child<TView>(owner.transform, field);
            ScrollRect scroll = view.GetComponent<ScrollRect>() ?? view.gameObject.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Placeholders.ChildObject(view.transform, "Content").transform;
            TCell cell = Placeholders.Child<TCell>(view.transform, "cellBase");
            ((RectTransform)cell.transform).sizeDelta = new Vector2(600f, 100f);
            Placeholders.FillObject(cell.gameObject, shared);
            wireCell(cell);
            cell.gameObject.SetActive(false);
            Inspector.Set(view, "cellBase", cell.gameObject);
            Inspector.Set(owner, field, view);
            return view;
        }

        // A prefab (an asset, so it is not part of the scene) carrying T, its references filled.
        private static GameObject Prefab<T>(string name) where T : Component
        {
            GameObject prefab = null;
            Engine.BuildAssets(() =>
            {
                prefab = new GameObject(name, typeof(RectTransform));
                prefab.AddComponent<T>();
                Placeholders.FillObject(prefab);
            });
            return prefab;
        }

        // The equipped items' view ("_equipments"): a frame, icon and level per item type.
        internal static EquippedItemsViewController NewEquipped(Transform parent)
        {
            EquippedItemsViewController equipped = Placeholders.Child<EquippedItemsViewController>(parent, "_equipments");
            int itemTypes = Enum.GetValues(typeof(ItemType)).Length;
            Inspector.Set(equipped, "_frames", Children<Image>(equipped.transform, "_frames", itemTypes));
            Inspector.Set(equipped, "_equipments", Children<Image>(equipped.transform, "_equipments", itemTypes));
            Inspector.Set(equipped, "_levels", Children<Text>(equipped.transform, "_levels", itemTypes));
            return equipped;
        }

        // count children carrying T, named name[0], name[1], ...
        internal static T[] Children<T>(Transform parent, string name, int count) where T : Component
        {
            var children = new T[count];
            for (int i = 0; i < count; i++)
            {
                children[i] = Placeholders.Child<T>(parent, name + "[" + i + "]");
            }
            return children;
        }

        internal static Button NewButton(Component owner, string name)
        {
            return NewButton(owner.transform, name);
        }

        private static Button NewButton(Transform parent, string name)
        {
            return Placeholders.Child<Button>(parent, name);
        }

        internal static void Wire(Button button, UnityAction handler)
        {
            button.onClick.AddPersistentListener(handler);
        }

        private static UnityEvent OnClosed(Popup popup)
        {
            return Inspector.Get<UnityEvent>(popup.GetComponent<PopupController>(), "m_OnClosed");
        }
    }
}
