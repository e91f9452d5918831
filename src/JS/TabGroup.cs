/*
 * Builds tabs from a prefab, keeps them in a list and tracks the selected one. AddTab instantiates
 * a tab, registers it, optionally reparents it and Inits it with the group's ToggleGroup and
 * OnToggleValueChanged. Toggle changes return through that callback, which updates SelectedTab and
 * raises the onTabSelected event and then the OnTabSelected hook.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace JS
{
    [RequireComponent(typeof(ToggleGroup))]
    public abstract class TabGroup<TAB, DATA> : ViewController where TAB : Tab<TAB, DATA>
    {
        public event Action<TAB> onTabSelected;

        ToggleGroup cachedToggleGroup;
        ToggleGroup CachedToggleGroup
        {
            get
            {
                if (cachedToggleGroup == null)
                {
                    cachedToggleGroup = GetComponent<ToggleGroup>();
                }
                return cachedToggleGroup;
            }
        }

        [SerializeField]
        GameObject tabPrefab;

        [SerializeField]
        Transform tabParent;

        List<TAB> tabs = new List<TAB>();
        public int TabCount {
            get {
                return tabs.Count;
            }
        }

        /// <summary>
        /// Null until some tab is first turned on.
        /// </summary>
        public TAB SelectedTab {
            get;
            private set;
        }

        public TAB AddTab(DATA data, bool setParent = true)
        {
            // The prefab must carry a TAB component; otherwise a null goes into the list and the
            // Init call below throws.
            GameObject tabObject = Instantiate(tabPrefab);
            var tab = tabObject.GetComponent<TAB>();
            tabs.Add(tab);
            // Passing false keeps the prefab's local layout values under the new parent.
            if (setParent && tabParent != null) {
                tabObject.transform.SetParent(tabParent, false);
            }
            tab.Init(CachedToggleGroup, OnToggleValueChanged, data);
            return tab;
        }

        /// <summary>
        /// Uses the first match and sets every tab's isOn, true only for that one; with no match
        /// nothing changes.
        /// </summary>
        public void SelectTab(Predicate<TAB> match) {
            var tab = tabs.Find(match);
            if (tab != null) {
                tabs.ForEach(x => {
                    x.isOn = x.Equals(tab);
                });
            }

        }

        void OnToggleValueChanged(TAB tab)
        {
            // Ignores turn-off events and repeated events for the current selection, so
            // subscribers hear each new selection once.
            if (tab.isOn && SelectedTab != tab) {
                SelectedTab = tab;
                if (onTabSelected != null) {
                    onTabSelected(tab);
                }
                OnTabSelected(tab);
            }
        }

        protected virtual void OnTabSelected(TAB tab) {
        }
    }
}
