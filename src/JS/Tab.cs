/*
 * Base for a Toggle-backed tab, typed by its own concrete class and its data type. TabGroup
 * creates each tab and calls Init, which joins the group's ToggleGroup, replaces the toggle's
 * runtime listeners with OnValueChanged, stores the group's callback and then lets the subclass
 * fill itself from the data. Each toggle change notifies the subclass through OnSelectionChanged
 * and then the group through the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

namespace JS
{
    [RequireComponent(typeof(Toggle))]
    public abstract class Tab<TAB, DATA> : ViewController where TAB : Tab<TAB, DATA> {

        Toggle cachedToggle;
        Toggle CachedToggle {
            get {
                if (cachedToggle == null) {
                    cachedToggle = GetComponent<Toggle>();
                }
                return cachedToggle;
            }
        }

        /// <summary>
        /// Setting this changes the Toggle, which raises onValueChanged and so reaches
        /// OnValueChanged.
        /// </summary>
        public bool isOn {
            get {
                return CachedToggle.isOn;
            }
            set {
                CachedToggle.isOn = value;
            }
        }

        TabGroup<TAB, DATA> tabGroup_;
        TabGroup<TAB, DATA> tabGroup {
            get {
                if (tabGroup_ == null) {
                    tabGroup_ = CachedToggle.group as TabGroup<TAB, DATA>;
                }
                return tabGroup_;
            }
        }

        Action<TAB> m_OnValueChanged;

        internal void Init(ToggleGroup group, Action<TAB> onValueChanged, DATA data) {
            CachedToggle.group = group;
            // Clearing runtime listeners first keeps a repeated Init from subscribing twice;
            // persistent ones stay.
            CachedToggle.onValueChanged.RemoveAllListeners();
            CachedToggle.onValueChanged.AddListener(OnValueChanged);
            m_OnValueChanged = onValueChanged;
            // Runs after wiring, so a subclass that sets isOn here already reaches the group's
            // callback.
            OnInit(data);
        }

        void OnValueChanged(bool on) {
            // Fires on every turn-off, and on a turn-on unless this tab is already the group's
            // selected tab.
            if (!on || tabGroup == null || tabGroup.SelectedTab != this) {
                OnSelectionChanged(on);
            }
            if (m_OnValueChanged != null) {
                // The TAB constraint makes this cast succeed for a correctly declared subclass.
                m_OnValueChanged(this as TAB);
            }
        }

        protected virtual void OnSelectionChanged(bool isSelected) {
        }

        protected abstract void OnInit(DATA data);
    }
}
