// A plain stand-in for Unity's engine (UnityEngine), not Unity itself: the components and assets
// that the scripts and the example call. No physics, rendering or animation playback runs here.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Only VelocityChange exists here, unlike Unity's ForceMode, which also has Force,
    /// Acceleration and Impulse. AddForce ignores the mode anyway.
    /// </summary>
    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass, drag, angularDrag;

        // A velocity change is added at once, whatever the mass
        public void AddForce(Vector3 force, ForceMode mode) {
            velocity += force;
        }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity, mass, drag, angularDrag, gravityScale;
    }

    public class Collider : Component {
    }

    public class Collider2D : Component {
    }

    public class Collision {
        public Collider collider;
    }

    public class Collision2D {
        public Collider2D collider;
    }

    public class PhysicMaterial : Object {
        public float bounciness, staticFriction, dynamicFriction;
    }

    public class PhysicsMaterial2D : Object {
        public float bounciness, friction;
    }

    public class MeshRenderer : Component {
        public bool enabled = true;
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
    }

    public class Sprite : Object {
    }

    public class Texture : Object {
    }

    public class Material : Object {
        public Texture mainTexture;
    }

    public class Camera : Behaviour {
        public bool orthographic;
    }

    public class Light : Behaviour {
        public float intensity;
    }

    public class AnimationClip : Object {
    }

    public class AnimationState {
        public float speed = 1;
    }

    // Keeps its states and whether it plays; nothing is animated
    public class Animation : Behaviour {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public bool isPlaying { get; private set; }
        public AnimationState this[string name] => states.GetValueOrDefault(name);

        public void AddClip(AnimationClip clip, string newName) {
            states[newName] = new AnimationState();
        }

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    public class AudioClip : Object {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                                    data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples) {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        internal float Sample(int index, int channel) {
            return data[(index % samples) * channels + Math.Min(channel, channels - 1)];
        }
    }

    // Plays its clip in frame time, which runs on while the game is paused
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        bool playing;
        float started_at;

        float elapsed => Time.unscaledTime - started_at;
        public bool isPlaying => playing && clip != null && (loop || elapsed < clip.length);

        public void Play() {
            playing = true;
            started_at = Time.unscaledTime;
        }

        public void Stop() {
            playing = false;
        }

        // The clip's samples from the playing position on; silence when nothing plays
        public void GetOutputData(float[] samples, int channel) {
            bool sounding = isPlaying;
            int position = sounding ? (int)(elapsed * clip.frequency) : 0;
            for (int i = 0; i < samples.Length; i++) {
                samples[i] = sounding && (loop || position + i < clip.samples) ? clip.Sample(position + i, channel) : 0;
            }
        }
    }
}
