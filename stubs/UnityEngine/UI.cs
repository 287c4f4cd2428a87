// Stand-in for Unity UI (Text, Button, Image, Slider, Shadow) and UnityEvent: state only, nothing
// is drawn. The host shows it and presses buttons.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Shadow : MonoBehaviour
    {
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    /// <summary>The value stays between 0 and maxValue.</summary>
    public class Slider : MonoBehaviour
    {
        float current;
        public float maxValue = 1f;

        public float value
        {
            get { return current; }
            set { current = Math.Max(0f, Math.Min(value, maxValue)); }
        }
    }
}
