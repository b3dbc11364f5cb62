// Stand-in for the Unity engine, written from its callers: UI components and events. Nothing is
// drawn; the components hold what a screen would show.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
                Engine.Guard(() => listener());
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
                Engine.Guard(() => listener(arg0));
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Component
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Listeners added at run time stay with the original.
        internal override void Copied()
        {
            onClick = new ButtonClickedEvent();
        }
    }

    public class Dropdown : Component
    {
        public DropdownEvent onValueChanged = new DropdownEvent();
        private int selected;

        /// <summary>The chosen option; a change fires onValueChanged.</summary>
        public int value
        {
            get => selected;
            set
            {
                // Unity's Dropdown clamps a new value to its option range before this check. This
                // stub has no options, so it keeps any int as given and fires onValueChanged on
                // each change.
                if (selected == value)
                    return;
                selected = value;
                onValueChanged.Invoke(value);
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        internal override void Copied()
        {
            onValueChanged = new DropdownEvent();
        }
    }
}
