/*
 * Stand-in for Unity's built-in components (UnityEngine, UnityEngine.UI): a plain 2D body and
 * colliders, the camera, renderers, animator, audio, particles, sprites and the UI parts. Nothing
 * is drawn or heard: each keeps what it was told, so a host or test can read it back.
 */
using UnityEngine;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        /// <summary>Share of the velocity lost each second.</summary>
        public float drag;

        /// <summary>Applies the force for one 0.02 s physics step.</summary>
        public void AddForce(Vector2 force) => velocity = velocity + force / mass * 0.02f;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Vector2 Centre => transform.position;

        /// <summary>The half size of the box that holds the shape.</summary>
        internal abstract Vector2 Extents { get; }

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D a && other is CircleCollider2D b)
            {
                return (a.Centre - b.Centre).magnitude < a.radius + b.radius;
            }
            if (this is BoxCollider2D && other is BoxCollider2D)
            {
                Vector2 gap = Centre - other.Centre;
                return Mathf.Abs(gap.x) < Extents.x + other.Extents.x && Mathf.Abs(gap.y) < Extents.y + other.Extents.y;
            }
            CircleCollider2D circle = this as CircleCollider2D ?? (CircleCollider2D)other;
            Collider2D box = circle == this ? other : this;
            Vector2 near = new Vector2(
                System.Math.Clamp(circle.Centre.x, box.Centre.x - box.Extents.x, box.Centre.x + box.Extents.x),
                System.Math.Clamp(circle.Centre.y, box.Centre.y - box.Extents.y, box.Centre.y + box.Extents.y));
            return (circle.Centre - near).magnitude < circle.radius;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Extents => new Vector2(radius, radius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Extents => size / 2;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first active camera of the scene.</summary>
        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>Screen pixels (origin bottom left) to world units; z is the camera's.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unit,
                centre.y + (position.y - Screen.height / 2f) * unit, centre.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        readonly Vector3[] positions = new Vector3[2];

        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TrailRenderer : Behaviour { }

    public class Animator : Behaviour
    {
        /// <summary>The last trigger set, which names the animation that plays.</summary>
        public string lastTrigger;

        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>How often Play was called.</summary>
        public int plays;

        public void Play() => plays++;
    }

    public class ParticleSystem : Component
    {
        Color startColor = Color.white;

        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;

        /// <summary>Writes through to its system, as in Unity.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public Color startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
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

        /// <summary>Kept between 0 and maxValue, as Unity does.</summary>
        public float value
        {
            get => current;
            set => current = System.Math.Clamp(value, 0, maxValue);
        }
    }

    public class GridLayoutGroup : Behaviour { }
}
