// Stand-in for the Unity engine: Camera, rays, box colliders and Physics.Raycast.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var b in Engine.behaviours)
                    if (b is Camera c && !c.destroyed && c.enabled && c.gameObject.live && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public float fieldOfView { get; set; } = 60f;
        public float aspect => Screen.width / (float)Screen.height;
        float TanHalf => MathF.Tan(fieldOfView * Mathf.PI / 360f);

        public Ray ViewportPointToRay(Vector3 p)
        {
            var local = new Vector3((2 * p.x - 1) * TanHalf * aspect, (2 * p.y - 1) * TanHalf, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(l.x / (l.z * TanHalf * aspect) * 0.5f + 0.5f, l.y / (l.z * TanHalf) * 0.5f + 0.5f, l.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public override string ToString() => $"Origin: {origin}, Dir: {direction}";
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var go in Engine.objects)
            {
                if (go.destroyed || !go.live || !go.activeInHierarchy || (layerMask >> go.layer & 1) == 0) continue;
                // Only enabled BoxCollider components are tested in this stub, while Unity's
                // Physics.Raycast also hits sphere, capsule, mesh and other collider shapes.
                foreach (var c in go.components)
                    if (c is BoxCollider box && box.enabled && Hit(box, ray, out float d) && d <= maxDistance && d < best)
                    {
                        best = d;
                        hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * d, distance = d };
                    }
            }
            return best < float.MaxValue;
        }

        // Slab test in the box's local space; the ray parameter stays the world distance.
        static bool Hit(BoxCollider box, Ray ray, out float dist)
        {
            var t = box.transform;
            var o = t.InverseTransformPoint(ray.origin);
            var d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            var min = box.center - Abs(box.size) * 0.5f;
            var max = box.center + Abs(box.size) * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (MathF.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) { dist = 0; return false; } continue; }
                float a = (lo - oi) / di, b = (hi - oi) / di;
                if (a > b) (a, b) = (b, a);
                tmin = MathF.Max(tmin, a); tmax = MathF.Min(tmax, b);
            }
            dist = tmin;
            return tmin <= tmax && tmin >= 0;   // a ray starting inside a collider does not hit it
        }
        static Vector3 Abs(Vector3 v) => new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z));
    }
}
