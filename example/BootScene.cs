using SimpleSQL;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    // The boot scene: the managers that live across scenes. The encrypted game DB is built from the
    // shipped data when the scene has loaded (after DataMgr.Awake initialised JS.Secure, before
    // DataMgr.Start reads the data).
    public static class BootScene
    {
        public const string Name = "Boot";

        private static SimpleSQLManager s_gameDB;

        public static void Register()
        {
            SceneManager.RegisterScene(Name, Build);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private static void Build()
        {
            SimpleSQLManager userDB = NewDB("userDB");
            s_gameDB = NewDB("encryptedGameDB");
            DataMgr dataMgr = new GameObject("DataMgr").AddComponent<DataMgr>();
            Inspector.Set(dataMgr, "userDB", userDB);
            Inspector.Set(dataMgr, "encryptedGameDB", s_gameDB);
            new GameObject("SoundMng").AddComponent<SoundMng>();
            new GameObject("SocialMng").AddComponent<SocialMng>();
            new GameObject("IAPMng").AddComponent<IAPMng>();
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
