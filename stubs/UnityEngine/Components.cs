// Stand-in for the Unity engine's built-in components and assets: physics bodies and colliders
// (no simulation; the host reports contacts), renderers, materials, audio, particles, animation,
// camera and render settings. Each only holds its state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }

        /// <summary>
        /// Unity applies torque during the physics step, scaled by inertia. This stub adds it
        /// straight to angularVelocity, and only when the body is not kinematic.
        /// </summary>
        public void AddTorque(Vector3 torque)
        {
            if (!isKinematic) angularVelocity += torque;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider
    {
    }

    public class BoxCollider : Collider
    {
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        /// <summary>Built by the host: the other collider and the point of contact.</summary>
        public Collision(Collider other, Vector3 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public Collider collider { get; }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public ContactPoint[] contacts { get; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            return colors.TryGetValue(propertyName, out Color c) ? c : Color.clear;
        }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Empty in this stub, while in Unity Clear removes every point of the trail.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class CanvasRenderer : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>Plays the clip when the source's object becomes active.</summary>
        public bool playOnAwake { get; set; } = true;

        /// <summary>
        /// Only sets isPlaying. Unlike Unity, isPlaying does not turn false when the clip ends,
        /// only on Stop.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        private float playTime;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule(duration); }
        }

        public void Play()
        {
            isPlaying = true;
            playTime = Time.time;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>Alive while playing, for one duration after Play.</summary>
        public bool IsAlive()
        {
            // Unlike Unity, which counts live particles, this ignores particles and ends on Stop
            // or one duration after Play.
            return isPlaying && Time.time - playTime < duration;
        }

        public struct MainModule
        {
            internal MainModule(float duration)
            {
                this.duration = duration;
            }

            public float duration { get; }
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>One state whose clip lasts clipLength seconds, from the animator's creation.</summary>
    public class Animator : Behaviour
    {
        public float clipLength = 1f;
        private readonly float startTime = Time.time;

        public float speed { get; set; } = 1f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = (Time.time - startTime) * speed / clipLength };
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }

        /// <summary>
        /// Plays nothing and always reports success in this stub, and Stop is empty too.
        /// </summary>
        public bool Play()
        {
            return true;
        }

        public void Stop()
        {
        }
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        Normals = 2,
        DepthNormals = Depth | Normals
    }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.Objects())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && go.activeInHierarchy && cam != null) return cam;
                }
                return null;
            }
        }
    }

    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3
    }
}
