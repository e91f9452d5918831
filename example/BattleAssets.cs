/*
 * Register adds battle prefabs to Assets.Prefabs in a fixed order: maps, enemies, bosses, weapons,
 * missiles, pets, effects, cards, result marks and backgrounds. The hero animators and citizens go
 * to Engine.RegisterAsset instead. A few objects are built once and shared: one HpBar referenced
 * by every enemy and boss, one enemy controller for all enemies, one boss controller for all
 * bosses and one pet controller for all pets. The prefab builders share helpers. BossPrefab
 * extends EnemyPrefab, and RangeAttackChild builds on Sensor. Every controller is assembled from
 * Clip and Event, whose events carry an AnimationEventType as an int.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The battle's ("Game" scene's) assets as blank placeholders, like Assets.cs: the prefabs Rsc
    // and the pool find by name (maps with their map points, enemies and bosses with their sensors
    // and animators, the hero's weapons, missiles, pets, effects, cards, result marks and
    // backgrounds) and what Resources.Load finds (the hero skins' animators, the citizens).
    // Assets.Register builds them inside Engine.BuildAssets. Children are named after the fields
    // that point at them. Animators play clips of no art whose events call OnAnimationEventReceive.
    public static class BattleAssets
    {
        // The map ids the stages (StageRecord.mapIds) and the soul tower (Const.towerMap) use.
        private static readonly int[] MapIds = { 4, 7, 10, 17, 20, 24, 27, 30 };

        /// <summary>
        /// Each entry becomes a particle prefab of exactly that name. Only EF_EnemyShield gets a
        /// looping system.
        /// </summary>
        private static readonly string[] EffectNames =
        {
            "EF_Skill", "EF_Blocking", "EF_Hit", "EF_Boost", "EF_Die", "EF_Dust", "EF_Coin", "EF_Disappear",
            "EF_Heal", "EF_EnemyShield", "EF_MissileDis", "EF_MissileDisPlayer01", "EF_MissileDisPlayer02",
            "EF_MissileDisPlayer03", "Pet01Effect", "Pet02Effect", "Pet03Effect",
        };

        /// <summary>
        /// Each name becomes a GameObject carrying a Background component filled by Placeholders.
        /// </summary>
        private static readonly string[] BackgroundNames =
        {
            "Background01", "Background02", "Background03", "Background04", "Background05", "DungeonBG", "BackgroundTower",
        };

        /// <summary>
        /// Must equal Assets.SkinCount so every skin has both a UI animator and a battle animator.
        /// </summary>
        private const int SkinCount = 23;
        /// <summary>
        /// Equals the weapon sprite count in Assets.ItemCounts, so the prefabs "weapon01" to
        /// "weapon21" line up with the sprites of the same names.
        /// </summary>
        private const int WeaponCount = 21;

        public static void Register()
        {
            // One map prefab per listed id, named "Map" plus the id, for example "Map17".
            foreach (int id in MapIds)
            {
                Assets.Prefabs.Add(MapPrefab(id));
            }

            // The HpBar is built once and is not added to Prefabs. It is only referenced through
            // each enemy's _hpBarPrefab field.
            GameObject hpBar = HpBarPrefab();
            // A single controller instance is assigned to every enemy's animator child.
            RuntimeAnimatorController enemyController = EnemyController("enemy_anim");
            // Enemy prefab names are the EnemyId member names exactly.
            foreach (string name in Enum.GetNames(typeof(EnemyId)))
            {
                Assets.Prefabs.Add(EnemyPrefab<Enemy>(name, enemyController, hpBar).gameObject);
            }
            RuntimeAnimatorController bossController = BossController();
            foreach (string name in Enum.GetNames(typeof(BossId)))
            {
                Assets.Prefabs.Add(BossPrefab(name, bossController, hpBar));
            }

            // Battle animators "skin00_anim" to "skin22_anim" share the "HeroSkinAnimator/" prefix
            // with the UI animators from Assets and differ only by the missing "_ui".
            for (int id = 0; id < SkinCount; id++)
            {
                string name = string.Format("skin{0:D2}_anim", id);
                Engine.RegisterAsset("HeroSkinAnimator/" + name, HeroController(name));
            }

            for (int id = 1; id <= WeaponCount; id++)
            {
                Assets.Prefabs.Add(WeaponPrefab(string.Format("weapon{0:D2}", id)));
            }
            foreach (string name in new[] { "BaseMissile01", "BaseMissile02", "BaseMissile03", "BossMissile" })
            {
                Assets.Prefabs.Add(MissilePrefab(name));
            }

            RuntimeAnimatorController petController = PetController();
            foreach (PetId id in Enum.GetValues(typeof(PetId)))
            {
                // The split relies on PetId ordering: every member valued at or above Splash1 gets
                // the splash effect and range attack. The prefab name uses the numeric value, so
                // value 1 gives "Pet01".
                bool splash = id >= PetId.Splash1;
                Assets.Prefabs.Add(PetPrefab(string.Format("Pet{0:D2}", (int)id), petController, splash));
            }

            // Effects are not set to loop, except EF_EnemyShield.
            foreach (string name in EffectNames)
            {
                // The boss turns its shield off itself.
                Assets.Prefabs.Add(EffectPrefab(name, name == "EF_EnemyShield"));
            }

            // The full-size card is clickable and has a description; Card_Small gets only an icon
            // and a name.
            Assets.Prefabs.Add(CardPrefab("Card", true));
            Assets.Prefabs.Add(CardPrefab("Card_Small", false));
            // The victory and defeat marks are plain Images with no script.
            Assets.Prefabs.Add(new GameObject("UI_Victory", typeof(RectTransform), typeof(Image)));
            Assets.Prefabs.Add(new GameObject("UI_Defeat", typeof(RectTransform), typeof(Image)));

            foreach (string name in BackgroundNames)
            {
                var root = new GameObject(name);
                Placeholders.Fill(root.AddComponent<Background>());
                Assets.Prefabs.Add(root);
            }
            // Citizens are registered by name with Engine ("Citizen01" to "Citizen04") rather than
            // added to Prefabs.
            for (int i = 1; i <= 4; i++)
            {
                string name = string.Format("Citizen{0:D2}", i);
                var citizen = new GameObject(name);
                citizen.AddComponent<Citizen>();
                Engine.RegisterAsset(name, citizen);
            }
        }

        // Begin at x 0, the enemy points at 1, 3 and 5 (later maps: other stage-wave ids and a
        // bomb skeleton at 4), the end at 6.
        private static GameObject MapPrefab(int id)
        {
            var root = new GameObject("Map" + id);
            root.AddComponent<Map>();
            // Maps below 20 start their enemy ids at 1, the rest at 4. Map 17 gets [1] at x 1, [2]
            // at x 3 and [1, 3] at x 5. Map 24 gets [4], [5], the bomb skeleton at x 4, and [4,
            // 6].
            int first = id < 20 ? 1 : 4;
            MapPoint(root, MapPointType.BeginOfMap, 0f, null);
            MapPoint(root, MapPointType.EnemyPoint, 1f, new[] { first });
            MapPoint(root, MapPointType.EnemyPoint, 3f, new[] { first + 1 });
            if (id >= 24)
            {
                MapPoint(root, MapPointType.EnemyPoint, 4f, new[] { (int)EnemyId.SkelBomb });
            }
            MapPoint(root, MapPointType.EnemyPoint, 5f, new[] { first, first + 2 });
            MapPoint(root, MapPointType.EndOfMap, 6f, null);
            return root;
        }

        /// <summary>
        /// Each point is a child named after its type, so all enemy points share the name
        /// "EnemyPoint" and differ only by position. Children are created in increasing x.
        /// </summary>
        private static void MapPoint(GameObject map, MapPointType type, float x, int[] enemyIds)
        {
            MapPoint point = Placeholders.Child<MapPoint>(map.transform, type.ToString());
            point.transform.localPosition = new Vector3(x, 0f, 0f);
            Inspector.Set(point, "_mapPointType", type);
            // A null id list becomes an empty array, so begin and end points store no enemies
            // rather than null.
            Inspector.Set(point, "_enemyIds", enemyIds ?? new int[0]);
        }

        private static GameObject HpBarPrefab()
        {
            var root = new GameObject("HpBar", typeof(RectTransform));
            Placeholders.Fill(root.AddComponent<HpBar>());
            return root;
        }

        // An enemy (or boss) facing left: its damage sensor centred on it, its target sensor
        // reaching 1.5 in front of it (it meets only the hero's damage sensor).
        private static T EnemyPrefab<T>(string name, RuntimeAnimatorController controller, GameObject hpBar) where T : Enemy
        {
            // The Rigidbody2D is created with the root. The HP bar canvas child sits 1 unit above
            // the enemy's origin.
            var root = new GameObject(name, typeof(Rigidbody2D));
            T enemy = root.AddComponent<T>();
            GameObject canvas = new GameObject("_canvasTr", typeof(RectTransform), typeof(Canvas));
            canvas.transform.SetParent(root.transform, false);
            canvas.transform.localPosition = new Vector3(0f, 1f, 0f);
            Inspector.Set(enemy, "_canvasTr", canvas.transform);
            Inspector.Set(enemy, "_renderer", Placeholders.Child<SpriteRenderer>(root.transform, "_renderer"));
            Inspector.Set(enemy, "_animationEventListener", AnimatorChild(root, controller));

            // The damage box is 1 by 1.5 and centred; its object is tagged "Enemy" and put on the
            // EnemyDamaged layer.
            BoxCollider2D damage = Sensor(root, "_damageSensor", new Vector2(1f, 1.5f), Vector2.zero, "EnemyDamaged");
            damage.gameObject.tag = "Enemy";
            Inspector.Set(enemy, "_damageSensor", damage.gameObject.AddComponent<DamageSensor>());
            // The target box is 1.5 wide with offset -0.75, so it spans x from -1.5 to 0, the side
            // the enemy faces.
            BoxCollider2D target = Sensor(root, "_targetSensor", new Vector2(1.5f, 1.5f), new Vector2(-0.75f, 0f), "HeroSensor");
            Inspector.Set(enemy, "_targetSensor", target.gameObject.AddComponent<TargetSensor>());
            Inspector.Set(enemy, "_hpBarPrefab", hpBar);
            return enemy;
        }

        // A boss always has a Move (out of range) and an Attack (in range) to pick.
        private static GameObject BossPrefab(string name, RuntimeAnimatorController controller, GameObject hpBar)
        {
            // The boss gets everything an enemy has, plus a missile launcher placed 1 unit ahead
            // and 0.5 up.
            Boss boss = EnemyPrefab<Boss>(name, controller, hpBar);
            MissileLauncher launcher = Placeholders.Child<MissileLauncher>(boss.transform, "_missileLauncher");
            launcher.transform.localPosition = new Vector3(-1f, 0.5f, 0f);
            Inspector.Set(boss, "_missileLauncher", launcher);
            // Six states with poten values Move 1, Attack 2, Summon 0.3, Shoot 0.5, Shield 0.3 and
            // Recover 0.2.
            Inspector.Set(boss, "_stateInfo", new[]
            {
                State(Const.BossState.Move, 1f), State(Const.BossState.Attack, 2f), State(Const.BossState.Summon, 0.3f),
                State(Const.BossState.Shoot, 0.5f), State(Const.BossState.Shield, 0.3f), State(Const.BossState.Recover, 0.2f),
            });
            return boss.gameObject;
        }

        private static StateInfo State(Const.BossState state, float poten)
        {
            return new StateInfo { TargetState = state, poten = poten };
        }

        // The hero's weapon: its hit area stays inactive but while RangeAttack.DoAttack tests it.
        private static GameObject WeaponPrefab(string name)
        {
            // The hit area is a 1 by 2 box centred on the weapon.
            var root = new GameObject(name);
            Weapon weapon = root.AddComponent<Weapon>();
            Inspector.Set(weapon, "_rangeAttack", RangeAttackChild(root, new Vector2(1f, 2f), Vector2.zero));
            return root;
        }

        private static GameObject MissilePrefab(string name)
        {
            // A 0.5 by 0.5 trigger with a Rigidbody2D on the root itself; no layer is set.
            var root = new GameObject(name, typeof(Rigidbody2D), typeof(BoxCollider2D));
            BoxCollider2D box = root.GetComponent<BoxCollider2D>();
            box.size = new Vector2(0.5f, 0.5f);
            box.isTrigger = true;
            root.AddComponent<Missile>();
            return root;
        }

        // A target pet leaves its splash fields null (Pet.SetDamage goes by them).
        private static GameObject PetPrefab(string name, RuntimeAnimatorController controller, bool splash)
        {
            var root = new GameObject(name);
            Pet pet = root.AddComponent<Pet>();
            Inspector.Set(pet, "_renderer", Placeholders.Child<SpriteRenderer>(root.transform, "_renderer"));
            // The pet's animator child is built but not stored in any pet field.
            AnimatorChild(root, controller);
            if (splash)
            {
                GameObject effect = EffectPrefab("_SplashEffect", false);
                effect.transform.SetParent(root.transform, false);
                effect.SetActive(false);
                Inspector.Set(pet, "_SplashEffect", effect);
                // The box is 12 by 4 and placed at (6, -2), so it covers x 0 to 12 and y -4 to 0
                // relative to the pet. The splash effect child is added already inactive.
                Inspector.Set(pet, "_rangeAttack", RangeAttackChild(root, new Vector2(12f, 4f), new Vector2(6f, -2f)));
            }
            return root;
        }

        // Particles only: the effect deactivates itself when they end, unless they loop.
        private static GameObject EffectPrefab(string name, bool loop)
        {
            var root = new GameObject(name, typeof(ParticleSystem));
            // Every effect lasts 0.5 seconds; loop decides whether it repeats.
            ParticleSystem.MainModule main = root.GetComponent<ParticleSystem>().main;
            main.loop = loop;
            main.duration = 0.5f;
            root.AddComponent<Effect>();
            return root;
        }

        // The card to pick is a button with a description; Card_Small (the HUD's) has neither.
        private static GameObject CardPrefab(string name, bool pickable)
        {
            var root = new GameObject(name, typeof(RectTransform));
            Card card = root.AddComponent<Card>();
            Inspector.Set(card, "_icon", Placeholders.Child<Image>(root.transform, "_icon"));
            Inspector.Set(card, "_name", Placeholders.Child<Text>(root.transform, "_name"));
            if (pickable)
            {
                // Only the pickable card gets a click handler and a description text.
                root.AddComponent<Button>().onClick.AddPersistentListener(card.OnClicked);
                Inspector.Set(card, "_description", Placeholders.Child<Text>(root.transform, "_description"));
            }
            return root;
        }

        // The "Animator" child whose events reach the owner through its AnimationEventListener.
        private static AnimationEventListener AnimatorChild(GameObject owner, RuntimeAnimatorController controller)
        {
            // Returns the listener so EnemyPrefab can store it as _animationEventListener.
            AnimationEventListener listener = Placeholders.Child<AnimationEventListener>(owner.transform, "Animator");
            listener.GetComponent<Animator>().runtimeAnimatorController = controller;
            return listener;
        }

        // A trigger box on the layer, added before the sensor that requires a collider.
        private static BoxCollider2D Sensor(GameObject owner, string name, Vector2 size, Vector2 offset, string layer)
        {
            // The box is made a trigger and moved to the named layer before the caller adds the
            // sensor script to the same object.
            BoxCollider2D box = Placeholders.Child<BoxCollider2D>(owner.transform, name);
            box.size = size;
            box.offset = offset;
            box.isTrigger = true;
            box.gameObject.layer = LayerMask.NameToLayer(layer);
            return box;
        }

        // An inactive hit area on the Default layer (an active one would also hit by trigger).
        private static RangeAttack RangeAttackChild(GameObject owner, Vector2 size, Vector2 position)
        {
            // The box keeps a zero offset and is placed through the transform instead. The object
            // is deactivated only after the collider is stored in the RangeAttack.
            BoxCollider2D box = Sensor(owner, "_rangeAttack", size, Vector2.zero, "Default");
            box.transform.localPosition = position;
            RangeAttack attack = box.gameObject.AddComponent<RangeAttack>();
            Inspector.Set(attack, "_collider", box);
            box.gameObject.SetActive(false);
            return attack;
        }

        private static RuntimeAnimatorController EnemyController(string name)
        {
            // A null parameter marks idle as the default clip. Attack lasts 0.5 with Attack at 0.3
            // and AttackEnd at the clip's end, and die ends with DieEnd at 0.5.
            var controller = new RuntimeAnimatorController(name);
            controller.AddClip(null, Clip("idle", 1f));
            controller.AddClip("IsMove", Clip("move", 1f));
            controller.AddClip("IsAttack", Clip("attack", 0.5f, Event(0.3f, AnimationEventType.Attack), Event(0.5f, AnimationEventType.AttackEnd)));
            controller.AddClip("IsDie", Clip("die", 0.5f, Event(0.5f, AnimationEventType.DieEnd)));
            return controller;
        }

        // The enemy's clips, a run and the skills (SkillDo, then SkillEnd).
        private static RuntimeAnimatorController BossController()
        {
            RuntimeAnimatorController controller = EnemyController("boss_anim");
            controller.AddClip("IsRun", Clip("run", 1f));
            foreach (string skill in new[] { "Summon", "Shoot", "Shield", "Recover", "FlashRecover", "Flash" })
            {
                // Each skill uses an "Is" parameter and a lowercased clip: Summon becomes
                // "IsSummon" with clip "summon", and FlashRecover becomes "flashrecover". Each
                // clip lasts 0.6 with SkillDo at 0.3 and SkillEnd at 0.6.
                controller.AddClip("Is" + skill, Clip(skill.ToLower(), 0.6f, Event(0.3f, AnimationEventType.SkillDo), Event(0.6f, AnimationEventType.SkillEnd)));
            }
            return controller;
        }

        private static RuntimeAnimatorController HeroController(string name)
        {
            var controller = new RuntimeAnimatorController(name);
            // Idle is added twice, as the default and under IsIdle. Both attacks last 0.25 and
            // fire only AttackEnd at 0.2; die fires no event.
            controller.AddClip(null, Clip("idle", 1f));
            controller.AddClip("IsIdle", Clip("idle", 1f));
            controller.AddClip("IsMove", Clip("move", 1f));
            controller.AddClip("IsAttack", Clip("attack", 0.25f, Event(0.2f, AnimationEventType.AttackEnd)));
            controller.AddClip("IsAttack2", Clip("attack2", 0.25f, Event(0.2f, AnimationEventType.AttackEnd)));
            controller.AddClip("IsDie", Clip("die", 1f));
            return controller;
        }

        private static RuntimeAnimatorController PetController()
        {
            var controller = new RuntimeAnimatorController("pet_anim");
            // Pets have idle and attack only, with the same attack timing as enemies: Attack at
            // 0.3 and AttackEnd at 0.5.
            controller.AddClip(null, Clip("idle", 1f));
            controller.AddClip("IsAttack", Clip("attack", 0.5f, Event(0.3f, AnimationEventType.Attack), Event(0.5f, AnimationEventType.AttackEnd)));
            return controller;
        }

        private static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
        {
            // Events are added in the order given, which in these controllers is by increasing
            // time.
            var clip = new AnimationClip(name, length);
            foreach (AnimationEvent evt in events)
            {
                clip.AddEvent(evt);
            }
            return clip;
        }

        // An event that calls OnAnimationEventReceive(type) on the animator's object.
        private static AnimationEvent Event(float time, AnimationEventType type)
        {
            // The enum is passed as its int value, so the receiver gets it back through
            // intParameter.
            return new AnimationEvent { functionName = "OnAnimationEventReceive", time = time, intParameter = (int)type };
        }
    }
}
