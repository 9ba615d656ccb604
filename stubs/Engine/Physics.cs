// Stand-in for Unity's 2D physics and particle triggers: box and circle colliders whose bounds
// follow the transform, Physics2D.OverlapPoint, Rigidbody2D velocity and gravity, trigger and
// collision messages for overlapping colliders, and a ParticleSystem whose particles reach the
// colliders of its trigger list that lie along its direction.
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
        internal abstract Vector3 Extents { get; }
        /// <summary>
        /// This is always an axis-aligned box at the transform position, unlike Unity's shapes.
        /// There is no collider offset, rotation is ignored, and a circle counts as its enclosing
        /// square.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 e = Extents;
                return new Bounds(transform.position, new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), 0) * 2f);
            }
        }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector3 Extents => new Vector3(size.x / 2, size.y / 2, 0);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector3 Extents => new Vector3(radius, radius, 0);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    /// <summary>
    /// Simulate reads only velocity, gravityScale and isKinematic; angularDrag and freezeRotation
    /// are stored but have no effect here.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float angularDrag;
        public bool isKinematic, freezeRotation;
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Live() => Object.FindObjectsOfType<Collider2D>().Where(c => c.Live);

        /// <summary>The collider under a point, nearest the camera first, then the one drawn on top.</summary>
        public static Collider2D OverlapPoint(Vector2 point) =>
            Live().Where(c => c.bounds.Contains(point))
                .OrderBy(c => c.transform.position.z)
                .ThenByDescending(c => c.GetComponent<SpriteRenderer>()?.sortingOrder ?? 0)
                .FirstOrDefault();

        /// <summary>
        /// Bodies are moved and contacts reported, but overlapping bodies are never pushed apart or
        /// slowed. Unity resolves collisions between non-trigger colliders.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // Gravity is a fixed -9.81 along y, not a setting as Physics2D.gravity is in
                // Unity.
                if (!body.isKinematic) body.velocity += new Vector2(0, -9.81f * body.gravityScale * dt);
                if (body.velocity != Vector2.zero) body.transform.position += (Vector3)(body.velocity * dt);
            }
            Collider2D[] all = Live().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((a.attachedRigidbody != null || b.attachedRigidbody != null) && a.attachedRigidbody != b.attachedRigidbody
                        && a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var pair in now) Contact(pair, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching.ToList())
                if (!now.Contains(pair) && pair.Item1 && pair.Item2) Contact(pair, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Contact((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Send(pair.a, pair.b, trigger, phase);
            Send(pair.b, pair.a, trigger, phase);
        }

        static void Send(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (!self) return;
            if (trigger) Host.SendToScripts(self.gameObject, "OnTrigger" + phase + "2D", other);
            else Host.SendToScripts(self.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = other });
        }
    }

    public enum ParticleSystemTriggerEventType { Enter }

    public class ParticleSystem : Component
    {
        bool playing, emitting = true;
        readonly List<Component> triggerColliders = new List<Component>();
        List<Particle> entered = new List<Particle>();

        public struct Particle { public Vector3 position; }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        /// <summary>The trigger module: the colliders its particles report reaching.</summary>
        public struct TriggerModule
        {
            internal ParticleSystem system;
            public void SetCollider(int index, Component collider)
            {
                while (system.triggerColliders.Count <= index) system.triggerColliders.Add(null);
                system.triggerColliders[index] = collider;
            }
        }

        public EmissionModule emission => new EmissionModule { system = this };
        public TriggerModule trigger => new TriggerModule { system = this };
        public bool isPlaying => playing;
        public bool enableEmission { get => emitting; set => emitting = value; }
        public void Play() => playing = true;
        public void Stop() => playing = false;

        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            particles.AddRange(entered);
            return particles.Count;
        }
        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) => entered = new List<Particle>(particles);

        /// <summary>Each fixed step an emitting system sends a particle along its up direction; a
        /// trigger collider in that line reports it through OnParticleTrigger.</summary>
        internal static void Simulate()
        {
            foreach (ParticleSystem ps in Object.FindObjectsOfType<ParticleSystem>())
            {
                ps.entered.Clear();
                if (!ps.playing || !ps.emitting) continue;
                Vector3 from = ps.transform.position, dir = ps.transform.up;
                foreach (Collider2D c in ps.triggerColliders.OfType<Collider2D>().Where(c => c.Live))
                    for (float d = 0; d <= 30f; d += 0.1f)
                        if (c.bounds.Contains(from + dir * d))
                        {
                            ps.entered.Add(new Particle { position = from + dir * d });
                            break;
                        }
                if (ps.entered.Count > 0) Host.SendToScripts(ps.gameObject, "OnParticleTrigger");
            }
        }
    }
}
