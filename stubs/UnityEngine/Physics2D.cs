// Stand-in for the Unity engine's 2D physics, not the engine: box colliders, bodies moved by their
// velocity and gravity, ray and circle queries by layer mask. Host.cs sends the contact messages.
using System;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        // One physics step of the force on a mass of 1.
        public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "StaticEnvironment", "Enemy" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class Physics2D
    {
        // The nearest collider on the mask that the ray meets within distance; 0 when it starts inside one.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.MaxValue };
            foreach (var c in Host.Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, b.min.x, b.max.x, ref near, ref far) && Slab(origin.y, direction.y, b.min.y, b.max.y, ref near, ref far)
                    && near <= far && near < best.distance)
                    best = new RaycastHit2D { collider = c, distance = near };
            }
            return best.collider == null ? default : best;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0) return origin > min && origin < max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return true;
        }

        // With distance 0: every collider on the mask that touches the circle.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Host.Colliders(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                float dx = origin.x - Math.Clamp(origin.x, b.min.x, b.max.x), dy = origin.y - Math.Clamp(origin.y, b.min.y, b.max.y);
                return dx * dx + dy * dy <= radius * radius;
            }).Select(c => new RaycastHit2D { collider = c }).ToArray();
    }
}
