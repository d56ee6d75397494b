// Stand-in for Unity's uGUI: the controls hold their values and call their listeners; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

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
            foreach (UnityAction call in listeners.ToArray()) call();
        }

        // A copied control calls the copies of the components that the original called
        internal UnityEvent Copy(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in listeners)
            {
                copy.AddListener(call.Target is Object target && map.ContainsKey(target)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map[target], call.Method) : call);
            }
            return copy;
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
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        [NonSerialized]
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class Dropdown : MonoBehaviour
    {
        public int value;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        private float fadeTo = 1, fadePerSecond;

        /// <summary>
        /// Unlike Unity, which fades the canvas renderer's alpha and leaves color alone, this stub
        /// fades color.a itself and ignores ignoreTimeScale.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeTo = alpha;
            fadePerSecond = Math.Abs(color.a - alpha) / duration;
        }

        private void Update()
        {
            float step = fadePerSecond * Time.deltaTime;
            color.a = Math.Clamp(fadeTo, color.a - step, color.a + step);
        }
    }
}
