// Stand-in for the game engine: UI components and events.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => Listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in Listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    // Setting value, isOn or value to something new invokes onValueChanged.
    public class Slider : MonoBehaviour
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float Value;

        public float value
        {
            get => Value;
            set
            {
                if (Value == value) return;
                Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        private int Value;

        public int value
        {
            get => Value;
            set
            {
                if (Value == value) return;
                Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool IsOn;

        public bool isOn
        {
            get => IsOn;
            set
            {
                if (IsOn == value) return;
                IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
