// Stand-in for Unity's event, UI and Input System packages (UnityEvent, UnityAction, Button,
// Slider, Image, InputAction.CallbackContext). Not Unity: nothing is drawn; the example and the
// tests click and give input by calling these.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }

        internal UnityEvent Copy() => new UnityEvent { calls = new List<UnityAction>(calls) };
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public float minValue, maxValue, value;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;

            public CallbackContext(bool started, object value = null)
            {
                this.started = started;
                this.value = value;
            }

            public bool started { get; }
            public T ReadValue<T>() => value is T t ? t : default;
        }
    }
}
