// Stand-in for the Unity engine: box colliders, rays and raycasts, layers, and a perspective camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider collider { get; }

        public Vector3 point { get; }

        public float distance { get; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; }

        public Vector3 size { get; }

        public Vector3 extents { get { return size * 0.5f; } }

        public Vector3 min { get { return center - extents; } }

        public Vector3 max { get { return center + extents; } }

        /// <summary>Slab test; a ray starting inside the box does not hit it (as in Unity).</summary>
        internal bool Hit(Ray ray, out float distance)
        {
            double near = double.NegativeInfinity, far = double.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        near = double.PositiveInfinity;
                    continue;
                }
                double t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = (float)near;
            return near <= far && near >= 0;
        }
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>Axis-aligned: the transform's rotation is ignored.</summary>
        public override Bounds bounds
        {
            get
            {
                // Unity's bounds enclose the rotated box instead.
                Vector3 scale = transform.LossyScale, s = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            return RaycastAll(ray, maxDistance, layerMask).Length > 0;
        }

        /// <summary>Hits on active box colliders of the masked layers, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in Host.Scene)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (var box in go._components.OfType<BoxCollider>())
                    if (box.bounds.Hit(ray, out float distance) && distance <= maxDistance)
                        hits.Add(new RaycastHit(box, ray.origin + ray.direction * distance, distance));
            }
            // Sorted nearest first; Unity's RaycastAll returns its hits in no set order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// A fixed table; Unity reads the names of user layers from the project's tag and layer
        /// settings.
        /// </summary>
        static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "2D", "CameraRay" };

        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(_names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        /// <summary>Pixels, x right and y up from the bottom left; z is the depth along the camera's forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            float nx = v.x / (v.z * tan * aspect), ny = v.y / (v.z * tan);
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, v.z);
        }

        /// <summary>The ray from the camera's position through the screen point (its z is ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            var local = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
            // The ray starts at the camera's position; Unity's ray starts on the near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
