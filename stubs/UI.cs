// A plain stand-in for Unity's UI, events and scene management, not Unity itself: only the
// members that the scripts and the example call.
using System;

namespace UnityEngine.Events {
    public class UnityEvent<T0> {
        Action<T0> calls;

        public void AddListener(Action<T0> call) {
            calls += call;
        }

        public void Invoke(T0 arg0) {
            calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Slider : Behaviour {
        float current;
        float max = 1;
        /// <summary>
        /// Setting minValue does not re-clamp value here, unlike Unity's slider.
        /// </summary>
        public float minValue;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        // Kept within minValue..maxValue; a change is told to the listeners, as a drag does
        public float value {
            get => current;
            set {
                float clamped = Math.Clamp(value, minValue, max);
                if (clamped != current) {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        public float maxValue {
            get => max;
            set {
                max = value;
                this.value = current;
            }
        }
    }

    public class Text : Behaviour {
        public string text;
    }

    public struct ColorBlock {
        public Color normalColor, highlightedColor, pressedColor;
    }

    public class Button : Behaviour {
        public ColorBlock colors;
    }
}

namespace UnityEngine.SceneManagement {
    // No scenes are built into this host: it is told which one was asked for
    public static class SceneManager {
        public static event Action<int> loadRequested;

        public static void LoadScene(int sceneBuildIndex) {
            loadRequested?.Invoke(sceneBuildIndex);
        }
    }
}
