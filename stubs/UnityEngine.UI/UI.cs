// Stand-in for UnityEngine.UI (the engine is not available here): widgets as plain state, nothing
// drawn. Buttons, toggles and sliders raise their events when the host clicks or sets them.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Material mMaterial;

        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // A blank material of its own when none was given.
        public virtual Material material
        {
            get
            {
                if (mMaterial == null) mMaterial = new Material(name);
                return mMaterial;
            }
            set { mMaterial = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public int resizeTextMaxSize { get; set; } = 40;
    }

    public class Image : MaskableGraphic
    {
        // How the sprite is drawn; a Filled image shows only fillAmount of it (a gauge).
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled,
        }

        float mFillAmount = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }

        // 0..1.
        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Selectable : UIBehaviour
    {
        Image mImage;

        public bool interactable { get; set; } = true;

        // The Image it shows; the one on its own object unless set.
        public Image image
        {
            get
            {
                if (mImage == null) mImage = GetComponent<Image>();
                return mImage;
            }
            set { mImage = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    // Setting isOn to a new value raises onValueChanged; a toggle of a group that turns on turns
    // the group's other toggles off first.
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool mIsOn;
        ToggleGroup mGroup;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return mIsOn; }
            set
            {
                if (mIsOn == value) return;
                mIsOn = value;
                if (value && mGroup != null) mGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return mGroup; }
            set
            {
                if (mGroup != null && !ReferenceEquals(mGroup, value)) mGroup.Unregister(this);
                mGroup = value;
                if (mGroup == null) return;
                mGroup.Register(this);
                if (mIsOn) mGroup.NotifyToggleOn(this);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();

        // Whether a click may turn the last toggle that is on off (the host's clicks honour it).
        public bool allowSwitchOff { get; set; }

        internal void Register(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
        }

        internal void Unregister(Toggle toggle)
        {
            toggles.Remove(toggle);
        }

        // Turns every other toggle of the group off (forgetting destroyed ones and ones moved to another group).
        internal void NotifyToggleOn(Toggle on)
        {
            toggles.RemoveAll(t => t == null || !ReferenceEquals(t.group, this));
            foreach (Toggle toggle in toggles.ToArray())
            {
                if (toggle != on) toggle.isOn = false;
            }
        }
    }

    // value stays within minValue..maxValue; a change raises onValueChanged.
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float mMinValue;
        float mMaxValue = 1f;
        float mValue;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return mMinValue; }
            set { mMinValue = value; Set(mValue); }
        }

        public float maxValue
        {
            get { return mMaxValue; }
            set { mMaxValue = value; Set(mValue); }
        }

        public float value
        {
            get { return mValue; }
            set { Set(value); }
        }

        void Set(float newValue)
        {
            newValue = Mathf.Clamp(newValue, mMinValue, mMaxValue);
            if (newValue == mValue) return;
            mValue = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        // Nothing scrolls by itself here, so there is no movement to stop.
        public void StopMovement()
        {
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow
    {
    }
}
