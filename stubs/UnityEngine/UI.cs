// Stand-in for UnityEngine.UI (and UnityEngine.Events): widgets that hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // A listener set in a scene or prefab: a method of a target object, with its inspector argument. It is
    // serialized, so Instantiate copies it and a clone's listener targets the clone.
    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string methodName;
        [SerializeField] internal bool hasArgument;
        [SerializeField] internal int intArgument;
        [SerializeField] internal Object objectArgument;

        internal void Invoke()
        {
            // A destroyed target is not called, as in Unity.
            if (!target)
            {
                return;
            }
            object argument = objectArgument != null ? (object)objectArgument : intArgument;
            Runtime.Call(target, Runtime.FindMethod(target.GetType(), methodName, hasArgument), hasArgument ? new object[] { argument } : null);
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        // Persistent listeners first, then the ones added at run time.
        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                call.Invoke();
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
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
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// No pointer input reaches this Button, so onClick runs only when code calls Invoke; in
        /// Unity a click on the button invokes it.
        /// </summary>
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        // Setting a new value fires onValueChanged, as in Unity.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight = -1f;
    }
}
