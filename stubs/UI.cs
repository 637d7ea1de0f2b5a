// Stand-in for Unity, which is not rebuilt: the UI, pointer events and TextMeshPro labels that
// the PELDATOR scripts call; each visible change is printed.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        private bool isInteractable = true;

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public bool interactable
        {
            get => isInteractable;
            set
            {
                if (value != isInteractable)
                {
                    Player.Print(name + (value ? " on" : " off"));
                }
                isInteractable = value;
            }
        }

        /// <summary>
        /// A click calls the listeners only while the button is active, enabled and interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (gameObject.activeInHierarchy && enabled && interactable)
            {
                onClick.Invoke();
            }
        }

        /// <summary>
        /// It offers only AddListener and Invoke; Unity's onClick is a UnityEvent, which also has
        /// RemoveListener and RemoveAllListeners.
        /// </summary>
        public class ButtonClickedEvent
        {
            private readonly List<Action> calls = new List<Action>();

            public void AddListener(Action call) => calls.Add(call);

            public void Invoke() => calls.ForEach(call => call());
        }
    }

    public class Image : Behaviour
    {
        public override bool enabled
        {
            get => base.enabled;
            set
            {
                if (value != base.enabled)
                {
                    Player.Print(name + (value ? " image shown" : " image hidden"));
                }
                base.enabled = value;
            }
        }
    }

    public class Text : Behaviour
    {
        private string value;

        public string text { get => value; set => Player.SetText(this, ref this.value, value); }
    }

    /// <summary>
    /// The value stays within the range, which runs from 0 to 1 until it is set.
    /// </summary>
    public class Slider : Behaviour
    {
        private float min;
        private float max = 1;
        private float current;

        public float minValue { get => min; set => Set(value, max, current); }
        public float maxValue { get => max; set => Set(min, value, current); }
        public float value { get => current; set => Set(min, max, value); }

        private void Set(float newMin, float newMax, float newValue)
        {
            newValue = Math.Clamp(newValue, newMin, Math.Max(newMin, newMax));
            if (newMin != min || newMax != max || newValue != current)
            {
                Player.Print($"{name}: {Player.Format(newValue)} ({Player.Format(newMin)}..{Player.Format(newMax)})");
            }
            (min, max, current) = (newMin, newMax, newValue);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// It carries no position or button, unlike Unity's PointerEventData.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        private string value;

        public string text { get => value; set => UnityEngine.Player.SetText(this, ref this.value, value); }
    }
}
