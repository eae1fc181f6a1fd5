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

    // Setting the value to something new invokes onValueChanged.
    public abstract class ValueControl<T> : MonoBehaviour
    {
        public UnityEvent<T> onValueChanged = new UnityEvent<T>();
        private T Value;

        protected T Get() => Value;

        protected void Set(T value)
        {
            if (EqualityComparer<T>.Default.Equals(Value, value)) return;
            Value = value;
            onValueChanged.Invoke(value);
        }
    }

    public class Slider : ValueControl<float>
    {
        /// <summary>
        /// No clamping in this stub, unlike a Unity Slider, which keeps its value between minValue
        /// and maxValue.
        /// </summary>
        public float value { get => Get(); set => Set(value); }
    }

    public class Dropdown : ValueControl<int>
    {
        public int value { get => Get(); set => Set(value); }
    }

    public class Toggle : ValueControl<bool>
    {
        public bool isOn { get => Get(); set => Set(value); }
    }
}
