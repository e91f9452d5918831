using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    // Does the engine's part: starts the game on the plain engine (assets, scenes, boot) and runs
    // one typed command at a time, with a few frames after each so its effects show. Scenes: the
    // boot scene, Main and the battle (Game).
    public static class Host
    {
        // Game time run after each command.
        private const float SettleSeconds = 0.2f;

        // Frames allowed for the boot scene to load Main.
        private const int MaxBootFrames = 300;

        // Resets the engine, registers the assets and scenes, boots and runs frames until the
        // Main scene has loaded and started.
        public static void Start()
        {
            Engine.Reset();
            ForgetStatics();
            Assets.Register();
            BootScene.Register();
            MainScene.Register();
            GameScene.Register();
            Engine.Boot(BootScene.Name);
            for (int frame = 0; SceneManager.ActiveSceneName != MainScene.Name; frame++)
            {
                if (frame == MaxBootFrames || Engine.QuitRequested)
                {
                    throw new InvalidOperationException("The Main scene did not load (see the errors printed above).");
                }
                Engine.Step();
            }
            // Start of the Main scene's objects comes with the next frame.
            Engine.Step();
        }

        // A new start is a new run of the game: Rsc's static name maps and Data's owned items start
        // empty, the clock Data counts dungeon cooltimes by starts again, and the server login,
        // mailbox and event listeners are gone, as in a new process (Engine.Reset cannot know
        // them; Data.Load only adds the saved items).
        private static void ForgetStatics()
        {
            foreach (string field in new[] { "spriteMap", "prefabMap" })
            {
                var map = (IDictionary)typeof(Rsc).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                map.Clear();
            }
            foreach (PropertyInfo flag in typeof(NetworkMng).GetProperties(BindingFlags.Static | BindingFlags.Public))
            {
                if (flag.PropertyType == typeof(bool))
                {
                    flag.SetValue(null, false);
                }
            }
            typeof(NetworkMng).GetProperty("MailboxItemList").SetValue(null, new List<MailboxItemInfo>());
            foreach (string handlers in new[] { "OnServerLoggedIn", "OnPendingInAppItemPurchased" })
            {
                typeof(NetworkMng).GetField(handlers, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            foreach (List<OwnItemRecord> items in Data.ownItems.Values)
            {
                items.Clear();
            }
            typeof(Data).GetField("appliedDungeonCooltime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        }

        // Runs one command (show, click NAME[#N], slide NAME VALUE, key escape, wait SECONDS, quit)
        // and returns what it prints. The NAME of a click is the rest of the line (names may have
        // spaces, as the game's "Attack Card").
        public static string Run(string command)
        {
            string[] words = (command ?? string.Empty).Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            int errors = Engine.Errors.Count;
            string output;
            try
            {
                output = Command(words);
            }
            catch (Exception e)
            {
                // As the engine does with an exception from a handler it calls: report and go on.
                Engine.Errors.Add(e);
                Console.Error.WriteLine("Exception in " + command + ": " + e);
                output = "(the command failed)";
            }
            if (output == null)
            {
                return "usage: show | click NAME[#N] | slide NAME VALUE | key escape | wait SECONDS | quit";
            }
            if (!Engine.QuitRequested && words[0] != "show" && words[0] != "wait")
            {
                Engine.Run(SettleSeconds);
            }
            if (Engine.Errors.Count > errors)
            {
                output += "\n" + (Engine.Errors.Count - errors) + " exception(s) in game code, the last: " + Engine.Errors[Engine.Errors.Count - 1].Message;
            }
            if (Engine.QuitRequested && words[0] != "quit")
            {
                output += "\nthe game quit";
            }
            return output;
        }

        // Does the command; null when it is not one (or its arguments are wrong).
        private static string Command(string[] words)
        {
            switch (words[0])
            {
                case "show":
                    return words.Length == 1 ? Show() : null;
                case "click":
                    return words.Length >= 2 ? Click(string.Join(" ", words, 1, words.Length - 1)) : null;
                case "slide":
                    return words.Length == 3 ? Slide(words[1], words[2]) : null;
                case "key":
                    if (words.Length != 2 || words[1] != "escape")
                    {
                        return null;
                    }
                    Engine.PushKey(KeyCode.Escape);
                    return "pressed escape";
                case "wait":
                    float seconds;
                    if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds <= 0f)
                    {
                        return null;
                    }
                    Engine.Run(seconds);
                    return "waited " + words[1] + " s";
                case "quit":
                    Application.Quit();
                    return "bye";
                default:
                    return null;
            }
        }

        // ---- show ----

        private static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + SceneManager.ActiveSceneName);
            sb.AppendLine("popups: " + OpenPopups());
            var counts = new Dictionary<string, int>();
            HashSet<GameObject> held = HeldObjects();
            foreach (GameObject go in Hierarchy(false))
            {
                string label = null;
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled)
                {
                    label = "text \"" + text.text.Replace("\n", "\\n") + "\"";
                }
                var button = go.GetComponent<Button>();
                if (button != null && button.enabled)
                {
                    label = Join(label, "button" + Interactable(button));
                }
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null && toggle.enabled)
                {
                    label = Join(label, "toggle " + (toggle.isOn ? "on" : "off") + Interactable(toggle));
                }
                var slider = go.GetComponent<Slider>();
                if (slider != null && slider.enabled)
                {
                    label = Join(label, "slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + Interactable(slider));
                }
                // A filled image is a gauge (HP, wave progress, cooltime, timer).
                var image = go.GetComponent<Image>();
                if (image != null && image.enabled && image.type == Image.Type.Filled)
                {
                    label = Join(label, "gauge " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                }
                // A mark or state object that the code turns on and off.
                if (label == null && held.Contains(go))
                {
                    label = "shown";
                }
                if (label == null)
                {
                    continue;
                }
                int count;
                counts.TryGetValue(go.name, out count);
                counts[go.name] = ++count;
                sb.AppendLine("  " + go.name + (count > 1 ? "#" + count : string.Empty) + ": " + label);
            }
            sb.Append(Sound());
            return sb.ToString();
        }

        // The objects that components hold in serialized GameObject fields.
        private static HashSet<GameObject> HeldObjects()
        {
            var held = new HashSet<GameObject>();
            foreach (GameObject root in Engine.RootObjects())
            {
                foreach (MonoBehaviour component in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    foreach (FieldInfo field in Placeholders.SerializedReferences(component.GetType()))
                    {
                        if (field.FieldType == typeof(GameObject))
                        {
                            held.Add((GameObject)field.GetValue(component));
                        }
                    }
                }
            }
            return held;
        }

        private static string Join(string a, string b)
        {
            return a == null ? b : a + ", " + b;
        }

        private static string Interactable(Selectable selectable)
        {
            return selectable.interactable ? string.Empty : " (not interactable)";
        }

        // The popups each live PopupManager has open, bottom to top.
        private static string OpenPopups()
        {
            var names = new List<string>();
            foreach (JS.PopupManager manager in UnityEngine.Object.FindObjectsOfType(typeof(JS.PopupManager)))
            {
                var stack = (Stack<JS.PopupController>)Field(manager, "stackedPopups");
                JS.PopupController[] popups = stack.ToArray();
                Array.Reverse(popups);
                foreach (JS.PopupController popup in popups)
                {
                    names.Add(popup.name);
                }
            }
            return names.Count == 0 ? "none" : string.Join(" > ", names);
        }

        private static string Sound()
        {
            SoundMng sound = SoundMng.instance;
            if (sound == null)
            {
                return "sound: none";
            }
            AudioSource music = (AudioSource)Field(sound, "mMusicSource");
            AudioSource effects = (AudioSource)Field(sound, "mEffectSource");
            string playing = music.isPlaying && music.clip != null ? music.clip.name : "none";
            return string.Format(CultureInfo.InvariantCulture, "music: {0}, music volume {1:0.##}, sound volume {2:0.##}",
                playing, music.volume, effects.volume);
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        // ---- click, slide ----

        private static string Click(string target)
        {
            string refusal;
            Selectable selectable = Find<Selectable>(target, out refusal, typeof(Button), typeof(Toggle));
            if (selectable == null)
            {
                return refusal;
            }
            string cover = Cover(selectable);
            if (cover != null)
            {
                return target + " is covered by " + cover;
            }
            if (selectable is Button)
            {
                ((Button)selectable).onClick.Invoke();
                return "clicked " + target;
            }
            var toggle = (Toggle)selectable;
            if (toggle.isOn && toggle.group != null && !toggle.group.allowSwitchOff)
            {
                return target + " is already on";
            }
            toggle.isOn = !toggle.isOn;
            return target + " turned " + (toggle.isOn ? "on" : "off");
        }

        // The name of an active child of the widget that lies over it and takes its clicks (a dim:
        // a non-interactable Selectable); null if none.
        private static string Cover(Selectable selectable)
        {
            Transform t = selectable.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                var over = t.GetChild(i).GetComponent<Selectable>();
                if (over != null && over.isActiveAndEnabled && !over.interactable)
                {
                    return over.name;
                }
            }
            return null;
        }

        private static string Slide(string target, string text)
        {
            float value;
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return "not a number: " + text;
            }
            string refusal;
            Slider slider = Find<Slider>(target, out refusal, typeof(Slider));
            if (slider == null)
            {
                return refusal;
            }
            slider.value = value;
            return target + " set to " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        // The NAME#N-th active object of that name carrying one of the types (hierarchy order);
        // null with the reason when there is none, it is inactive or not interactable.
        private static T Find<T>(string target, out string refusal, params Type[] types) where T : Selectable
        {
            string name = target;
            int index = 1;
            int hash = target.LastIndexOf('#');
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out index))
            {
                name = target.Substring(0, hash);
            }
            T found = null;
            int seen = 0;
            bool inactive = false;
            foreach (GameObject go in Hierarchy(true))
            {
                if (go.name != name)
                {
                    continue;
                }
                T candidate = null;
                foreach (Type type in types)
                {
                    candidate = candidate ?? go.GetComponent(type) as T;
                }
                if (candidate == null)
                {
                    continue;
                }
                if (!candidate.isActiveAndEnabled)
                {
                    inactive = true;
                    continue;
                }
                if (++seen == index)
                {
                    found = candidate;
                    break;
                }
            }
            refusal = null;
            if (found == null)
            {
                refusal = inactive ? target + " is inactive" : "no " + string.Join(" or ", Array.ConvertAll(types, t => t.Name.ToLower())) + " named " + target;
            }
            else if (!found.interactable)
            {
                refusal = target + " is not interactable";
                found = null;
            }
            return found;
        }

        // Every scene object in hierarchy order (depth first), inactive ones too if asked.
        private static IEnumerable<GameObject> Hierarchy(bool includeInactive)
        {
            var stack = new Stack<Transform>();
            GameObject[] roots = Engine.RootObjects();
            for (int i = roots.Length - 1; i >= 0; i--)
            {
                stack.Push(roots[i].transform);
            }
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!includeInactive && !t.gameObject.activeSelf)
                {
                    continue;
                }
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    stack.Push(t.GetChild(i));
                }
            }
        }
    }
}
