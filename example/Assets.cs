/*
 * Register rebuilds the shared asset lists from scratch. It clears Sprites and Prefabs and
 * registers named fonts and the flash material with Engine. It also registers one AudioClip per
 * MusicType and SoundType member and one UI animator per skin id, then adds a 64x64 Sprite for
 * every name SpriteNames yields. Prefab building goes through Engine.BuildAssets: first
 * BuildPrefabs for the UI prefabs, then BattleAssets.Register, which appends to the same Prefabs
 * list. Each prefab builder creates a root, adds its view component, fills that component's fields
 * through Inspector and Placeholders, and binds button clicks as persistent listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    // The assets the boot and Main scenes look up by name, as blank placeholders (there is no art
    // here): what Resources.Load finds (fonts, audio clips named after MusicType/SoundType, the flash
    // material, the hero skins' UI animators) and what Rsc holds (sprites and the pooled UI prefabs,
    // each with the components and child fields its class reads). BootScene fills Rsc with Sprites
    // and Prefabs; BattleAssets adds the battle's.
    public static class Assets
    {
        /// <summary>
        /// BootScene.Build copies this list into Rsc's single "sprites" group with ToArray, so Rsc
        /// gets whatever the list holds at that moment.
        /// </summary>
        public static readonly List<Sprite> Sprites = new List<Sprite>();
        /// <summary>
        /// Written by this class and by BattleAssets.Register; BootScene.Build copies it into Rsc's
        /// "prefabs" group.
        /// </summary>
        public static readonly List<GameObject> Prefabs = new List<GameObject>();

        // Item sprites per type: "weapon01" .. as Util.GetItemSprite names them (ids x01..).
        private static readonly Dictionary<ItemType, int> ItemCounts = new Dictionary<ItemType, int>
        {
            { ItemType.weapon, 21 }, { ItemType.armor, 15 }, { ItemType.helmet, 15 },
            { ItemType.shield, 15 }, { ItemType.necklace, 10 }, { ItemType.ring, 10 },
        };

        /// <summary>
        /// Ids run 0 to 22, giving names skin00 to skin22. BattleAssets keeps its own SkinCount for
        /// the battle animators, so both constants have to change together.
        /// </summary>
        private const int SkinCount = 23;

        public static void Register()
        {
            // Clearing first means a second Register call rebuilds the lists instead of appending
            // a duplicate set of sprites and prefabs.
            Sprites.Clear();
            Prefabs.Clear();

            Engine.RegisterAsset("Fonts/SDSwaggerTTF", new Font("SDSwaggerTTF"));
            Engine.RegisterAsset("Fonts/NotoMono-Regular", new Font("NotoMono-Regular"));
            Engine.RegisterAsset("DefaultColorFlash", new Material("DefaultColorFlash"));
            // The enum member name is both the registration key and the clip's name, so renaming a
            // MusicType or SoundType member changes the key it is found by.
            foreach (string name in Enum.GetNames(typeof(MusicType)))
            {
                Engine.RegisterAsset(name, new AudioClip(name));
            }
            foreach (string name in Enum.GetNames(typeof(SoundType)))
            {
                Engine.RegisterAsset(name, new AudioClip(name));
            }
            for (int id = 0; id < SkinCount; id++)
            {
                // D2 pads the id to two digits: id 5 gives "skin05_ui_anim", id 22 gives
                // "skin22_ui_anim".
                string name = string.Format("skin{0:D2}_ui_anim", id);
                Engine.RegisterAsset("HeroSkinAnimator/" + name, new RuntimeAnimatorController(name));
            }

            // SpriteNames is a lazy iterator, so each name is produced only as this loop asks for
            // it, and sprites are added in the order it yields them.
            foreach (string name in SpriteNames())
            {
                // FlyEffectCreator sizes its icons from the sprite's rect.
                Sprites.Add(new Sprite(name, new Rect(0f, 0f, 64f, 64f)));
            }
            // BuildPrefabs is handed over before BattleAssets.Register, so the UI prefabs are
            // queued ahead of the battle ones that share the Prefabs list.
            Engine.BuildAssets(BuildPrefabs);
            Engine.BuildAssets(BattleAssets.Register);
        }

        private static IEnumerable<string> SpriteNames()
        {
            // The member name is used with its case kept, unlike the scroll and card names further
            // down, which are lowercased.
            foreach (string wealth in Enum.GetNames(typeof(WealthType)))
            {
                yield return "icon_" + wealth;
            }
            // For each item type this yields its numbered sprites and then its three tab icons.
            // For example, weapon with count 21 gives "weapon01" to "weapon21", then
            // "tabicon_weapon_on", "_off" and "_mini".
            foreach (KeyValuePair<ItemType, int> item in ItemCounts)
            {
                for (int i = 1; i <= item.Value; i++)
                {
                    // Formatting the ItemType key writes its member name, so armor with i = 3
                    // becomes "armor03".
                    yield return string.Format("{0}{1:D2}", item.Key, i);
                }
                yield return string.Format("tabicon_{0}_on", item.Key);
                yield return string.Format("tabicon_{0}_off", item.Key);
                yield return string.Format("tabicon_{0}_mini", item.Key);
            }
            // Each of the three grades yields a frame and a mark, six names in total.
            foreach (string grade in new[] { "common", "rare", "epic" })
            {
                yield return "equip_item_" + grade;
                yield return "equip_item_" + grade + "_mark";
            }
            // Pet sprites are named from the numeric value, not the member name: a PetId with
            // value 1 gives "pet01".
            foreach (int pet in Enum.GetValues(typeof(PetId)))
            {
                yield return string.Format("pet{0:D2}", pet);
            }
            foreach (string scroll in Enum.GetNames(typeof(ScrollId)))
            {
                yield return "scroll_" + scroll.ToLower();
            }
            // Same ids as the skin animators above: "skin00" to "skin22".
            for (int id = 0; id < SkinCount; id++)
            {
                yield return string.Format("skin{0:D2}", id);
            }
            // i runs 1 to 3: "artifact01" to "artifact03" and "shop_gold01" to "shop_gold03".
            for (int i = 1; i <= 3; i++)
            {
                yield return string.Format("artifact{0:D2}", i);
                yield return string.Format("shop_gold{0:D2}", i);
            }
            // i runs 0 to 6. The m series has seven names, "shop_dia_m00" to "shop_dia_m06", while
            // the plain series skips 0 and has six, "shop_dia01" to "shop_dia06".
            for (int i = 0; i <= 6; i++)
            {
                if (i > 0)
                {
                    yield return string.Format("shop_dia{0:D2}", i);
                }
                yield return string.Format("shop_dia_m{0:D2}", i);
            }
            // One shared card back, then one face per BuffType member, lowercased.
            yield return "card_back";
            foreach (string buff in Enum.GetNames(typeof(BuffType)))
            {
                yield return "card_" + buff.ToLower();
            }
        }

        /// <summary>
        /// Eight UI prefabs in a fixed order. FlyEffect is only an Image, and the two floating-text
        /// prefabs come from the same builder under different names.
        /// </summary>
        private static void BuildPrefabs()
        {
            Prefabs.Add(new GameObject("FlyEffect", typeof(RectTransform), typeof(Image)));
            Prefabs.Add(FloatingTextPrefab("FloatingText"));
            Prefabs.Add(FloatingTextPrefab("FloatingGold"));
            Prefabs.Add(CommonPopupPrefab());
            Prefabs.Add(LoadingPopupPrefab());
            Prefabs.Add(ShopItemViewPrefab());
            Prefabs.Add(PubItemViewPrefab());
            Prefabs.Add(InventoryItemViewPrefab());
        }

        /// <summary>
        /// The text lives on a child named "_text" that the Child helper also assigns to the field.
        /// The Outline is added to that child's object, and the CanvasGroup comes from the root it
        /// was created with.
        /// </summary>
        private static GameObject FloatingTextPrefab(string name)
        {
            var root = new GameObject(name, typeof(RectTransform), typeof(CanvasGroup));
            FloatingText floating = root.AddComponent<FloatingText>();
            Text text = Child<Text>(floating, "_text");
            Inspector.Set(floating, "_outline", text.gameObject.AddComponent<Outline>());
            Inspector.Set(floating, "_canvasGroup", root.GetComponent<CanvasGroup>());
            return root;
        }

        /// <summary>
        /// Fill runs before the Inspector.Get calls because those read the _btn fields that Fill
        /// populates.
        /// </summary>
        private static GameObject CommonPopupPrefab()
        {
            var root = new GameObject("CommonPopup", typeof(RectTransform));
            CommonPopup popup = root.AddComponent<CommonPopup>();
            Placeholders.Fill(popup);
            Button btn1 = Inspector.Get<Button>(popup, "_btn1");
            Button btn2 = Inspector.Get<Button>(popup, "_btn2");
            // A button's label and icon hide with it.
            Inspector.Get<Text>(popup, "_btn1Label").transform.SetParent(btn1.transform, false);
            Inspector.Get<Image>(popup, "_btn1Icon").transform.SetParent(btn1.transform, false);
            Inspector.Get<Text>(popup, "_btn2Label").transform.SetParent(btn2.transform, false);
            // Persistent listeners tie each button to its popup handler on the prefab itself, so
            // every instance carries the binding.
            btn1.onClick.AddPersistentListener(popup.OnBtn1Clicked);
            btn2.onClick.AddPersistentListener(popup.OnBtn2Clicked);
            // The back key is routed through a new UnityEvent placed in the root's PopupController
            // field m_OnBackKeyPressed, calling the popup's OnBackKeyPressed.
            var backKey = new UnityEvent();
            backKey.AddPersistentListener(popup.OnBackKeyPressed);
            Inspector.Set(root.GetComponent<JS.PopupController>(), "m_OnBackKeyPressed", backKey);
            return root;
        }

        private static GameObject LoadingPopupPrefab()
        {
            var root = new GameObject("LoadingPopup", typeof(RectTransform));
            root.AddComponent<LoadingPopup>();
            // It waits for the work in progress: neither the back key nor a touch outside closes it.
            JS.PopupController controller = root.GetComponent<JS.PopupController>();
            controller.backKeyPressable = false;
            controller.outsideTouchable = false;
            return root;
        }

        /// <summary>
        /// After Fill, the child named "BuyButton" under the root gets a click listener that calls
        /// OnBuyButtonClicked.
        /// </summary>
        private static GameObject ShopItemViewPrefab()
        {
            var root = new GameObject("ShopItemView", typeof(RectTransform));
            ShopItemView view = root.AddComponent<ShopItemView>();
            Placeholders.Fill(view);
            Placeholders.Child<Button>(root.transform, "BuyButton").onClick.AddPersistentListener(view.OnBuyButtonClicked);
            return root;
        }

        private static GameObject PubItemViewPrefab()
        {
            var root = new GameObject("PubItemView", typeof(RectTransform));
            PubItemView view = root.AddComponent<PubItemView>();
            // The whole row is a button for selecting the item. It is added before Fill, and the
            // buy button is wired after it.
            root.AddComponent<Button>().onClick.AddPersistentListener(view.OnItemSelected);
            Placeholders.Fill(view);
            // The level text is reparented under its background object so that hiding the
            // background also hides the level.
            Inspector.Get<Text>(view, "_level").transform.SetParent(Inspector.Get<GameObject>(view, "_levelBg").transform, false);
            Placeholders.Child<Button>(root.transform, "BuyButton").onClick.AddPersistentListener(view.OnBuyButtonClicked);
            // The equip mark shows one of two states; either is the button that (un)equips.
            foreach (string field in new[] { "_equippedObj", "_unEquippedObj" })
            {
                // Each state object gets its own Button, and both call the same
                // OnEquipButtonClicked.
                Button equip = Inspector.Get<GameObject>(view, field).AddComponent<Button>();
                equip.onClick.AddPersistentListener(view.OnEquipButtonClicked);
            }
            return root;
        }

        private static GameObject InventoryItemViewPrefab()
        {
            var root = new GameObject("InventoryItemView", typeof(RectTransform));
            InventoryItemView view = root.AddComponent<InventoryItemView>();
            // Inventory names each view after its item ("weapon101"); clicking it equips.
            root.AddComponent<Button>().onClick.AddPersistentListener(view.OnEquipButtonClicked);
            // Four Text children are created, all named "_specList", and stored together as the
            // view's array field. Fill runs only after the array is assigned.
            var specs = new Text[4];
            for (int i = 0; i < specs.Length; i++)
            {
                specs[i] = Placeholders.Child<Text>(root.transform, "_specList");
            }
            Inspector.Set(view, "_specList", specs);
            Placeholders.Fill(view);
            return root;
        }

        // A child of the owner's object named after the field it fills, carrying T.
        private static T Child<T>(Component owner, string field) where T : Component
        {
            // Creates the child under the owner's transform, stores it in the owner's field of the
            // same name, and returns it so the caller can configure it further.
            T component = Placeholders.Child<T>(owner.transform, field);
            Inspector.Set(owner, field, component);
            return component;
        }
    }
}
