// Stand-in for Unity's events, UI and TextMeshPro (UnityEngine.Events, UnityEngine.UI, TMPro).
// The start taps buttons by invoking onClick and reads the texts, sprites and values.
using System;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        Action<T0> calls;

        public void AddListener(Action<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();

        public bool IsActive() => isActiveAndEnabled;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        float current;
        public float maxValue = 1;

        public float value
        {
            get => current;
            // The lower bound is fixed at 0, as there is no minValue. Unity's Slider clamps
            // between minValue and maxValue.
            set => current = Math.Clamp(value, 0, maxValue);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
