// A plain stand-in for Unity's engine (UnityEngine), not Unity itself: objects, components,
// transforms, frames and coroutines, with only the members that the scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null
        public static bool operator ==(Object a, Object b) {
            bool a_gone = a is null || a.destroyed, b_gone = b is null || b.destroyed;
            return a_gone || b_gone ? a_gone && b_gone : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{(this is Component c ? c.gameObject.name : name)} ({GetType().FullName})";

        // Copies a GameObject with its components
        public static T Instantiate<T>(T original) where T : Object {
            // Only a GameObject can be copied here, and the cast throws for any other Object,
            // unlike Unity. Its own components are copied shallowly, but its children are not and
            // the copy has no parent, whereas Unity clones the whole hierarchy.
            GameObject source = (GameObject)(Object)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Skip(1)) {
                copy.Attach(component.Copy());
            }
            return (T)(Object)copy;
        }

        // Takes the object out of the scene; the loop ends its behaviours' coroutines
        public static void Destroy(Object obj) {
            // The mark takes effect at once and reaches only the object and its own components.
            // Unity destroys after the current frame's updates and takes the children too.
            obj.destroyed = true;
            if (obj is GameObject go) {
                foreach (Component component in go.components) {
                    component.destroyed = true;
                }
            }
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];

        public GameObject(string name) {
            this.name = name;
            Attach(new Transform());
        }

        /// <summary>
        /// Only the flag changes here, and no OnEnable or OnDisable runs, unlike Unity.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) {
                PlayerLoop.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        // Calls the named method on each behaviour of the object, as the physics engine's messages do
        public void SendMessage(string methodName, object value) {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(behaviour, new[] { value });
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy() {
            return (Component)MemberwiseClone();
        }
    }

    // Position is the parent's position plus localPosition: no rotation or scale is composed
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount => children.Count;

        public Vector3 position {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Vector3 eulerAngles {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays) {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) {
                position = world;
            }
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        // Runs the routine to its first yield at once; the loop resumes it
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine coroutine = new Coroutine(this, routine);
            PlayerLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        // From inside the routine itself, its current step still finishes
        public void StopCoroutine(Coroutine routine) {
            routine.done = true;
        }
    }

    public sealed class Coroutine {
        readonly IEnumerator routine;
        internal readonly MonoBehaviour owner;
        internal bool done;
        object wait;
        float resume_at;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
        }

        // null waits a frame, WaitForSeconds that much scaled time, a Coroutine until it ends
        internal bool Ready => wait is Coroutine other ? other.done : Time.time >= resume_at;

        internal void Step() {
            if (!routine.MoveNext()) {
                done = true;
                return;
            }
            wait = routine.Current;
            resume_at = Time.time + (wait is WaitForSeconds seconds ? seconds.seconds : 0);
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    // The engine's frame loop, which the host drives
    public static class PlayerLoop {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // A fresh start of the player: no behaviours, the clock at zero
        public static void Reset() {
            behaviours.Clear();
            coroutines.Clear();
            Time.time = 0;
            Time.unscaledTime = 0;
            Time.timeScale = 1;
        }

        // One frame: the clocks move on, Start runs once on each active behaviour, then the coroutines
        // that were waiting before this frame resume
        public static void Frame(float deltaTime) {
            Time.unscaledTime += deltaTime;
            Time.time += deltaTime * Time.timeScale;
            Coroutine[] running = coroutines.ToArray();
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
                // Start is the only message this loop sends, and only from a frame on. Awake,
                // OnEnable and Update never run here, unlike Unity.
                if (!behaviour.started && !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                    behaviour.started = true;
                    behaviour.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?.Invoke(behaviour, null);
                }
            }
            foreach (Coroutine coroutine in running) {
                if (coroutine.owner.destroyed) {
                    coroutine.done = true;
                }
                if (!coroutine.done && coroutine.Ready) {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
            behaviours.RemoveAll(behaviour => behaviour.destroyed);
        }
    }

    public static class Time {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Application {
        public static event Action quitting;

        public static void Quit() {
            quitting?.Invoke();
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }
}
