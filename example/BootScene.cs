using SimpleSQL;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // The boot scene: the loading screen (LoadUIMgr and its ProgressBar), Rsc filled with the
    // registered Assets, a popup manager (for the "DB ERROR" popup) and the managers that live
    // across scenes. The encrypted game DB is built from the shipped data when the scene has loaded
    // (after DataMgr.Awake initialised JS.Secure, before DataMgr.Start reads the data).
    public static class BootScene
    {
        public const string Name = "Boot";

        private static SimpleSQLManager s_gameDB;

        // The loading bar's label; it keeps its last text after the boot scene is gone.
        public static Text ProgressText { get; private set; }

        public static void Register()
        {
            SceneManager.RegisterScene(Name, Build);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private static void Build()
        {
            LoadUIMgr loadUI = new GameObject("LoadUIMgr", typeof(RectTransform)).AddComponent<LoadUIMgr>();
            ProgressBar progress = Child<ProgressBar>(loadUI.gameObject, "_progress");
            Inspector.Set(loadUI, "_progress", progress);
            Inspector.Set(loadUI, "_text", Child<Text>(loadUI.gameObject, "_text"));
            Inspector.Set(progress, "_gauge", Child<Image>(progress.gameObject, "_gauge"));
            ProgressText = Child<Text>(progress.gameObject, "_text");
            Inspector.Set(progress, "_text", ProgressText);

            Rsc rsc = new GameObject("Rsc").AddComponent<Rsc>();
            Inspector.Set(rsc, "spriteGroups", new[] { new SpriteGroup { name = "sprites", objects = Assets.Sprites.ToArray() } });
            Inspector.Set(rsc, "prefabGroups", new[] { new PrefabGroup { name = "prefabs", objects = Assets.Prefabs.ToArray() } });
            new GameObject("PopupManager", typeof(RectTransform)).AddComponent<JS.PopupManager>();

            SimpleSQLManager userDB = NewDB("userDB");
            s_gameDB = NewDB("encryptedGameDB");
            DataMgr dataMgr = new GameObject("DataMgr").AddComponent<DataMgr>();
            Inspector.Set(dataMgr, "userDB", userDB);
            Inspector.Set(dataMgr, "encryptedGameDB", s_gameDB);
            new GameObject("SoundMng").AddComponent<SoundMng>();
            new GameObject("SocialMng").AddComponent<SocialMng>();
            new GameObject("IAPMng").AddComponent<IAPMng>();
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        // DataMgr sets the path and name, then activates it.
        private static SimpleSQLManager NewDB(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<SimpleSQLManager>();
        }

        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == Name)
            {
                GameDataBuilder.Build(s_gameDB);
            }
        }
    }
}
