// A plain stand-in for the Unity engine: the built-in components and assets that the game uses.
// Nothing is drawn or heard; boxes stand for shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A perspective camera on a fixed 800x600 screen, 60 degrees of vertical view.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public int pixelWidth { get { return 800; } }
        public int pixelHeight { get { return 600; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject o in Engine.Objects)
                    if (o.activeInHierarchy && o.CompareTag("MainCamera") && o.GetComponent<Camera>() != null)
                        return o.GetComponent<Camera>();
                return null;
            }
        }

        float Tan { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
        float Aspect { get { return (float)pixelWidth / pixelHeight; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (2 * position.x / pixelWidth - 1) * Tan * Aspect;
            float y = (2 * position.y / pixelHeight - 1) * Tan;
            return new Ray(transform.position, Quaternion.Rotate(transform.eulerAngles, new Vector3(x, y, 1)));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Unrotate(transform.eulerAngles, position - transform.position);
            return new Vector3((v.x / v.z / (Tan * Aspect) + 1) * pixelWidth / 2, (v.y / v.z / Tan + 1) * pixelHeight / 2, v.z);
        }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        public Material material
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { mats = new Material[] { value }; }
        }

        public Material[] materials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = (Material[])value.Clone(); }
        }

        // A unit cube at the object's position, scaled by its scale.
        public Bounds bounds { get { return Engine.Box(transform); } }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;

        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    // Moves its object by velocity on each fixed step; no gravity.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    // There is no sound device: playing only notes from when the source plays.
    public class AudioSource : Behaviour
    {
        float playFrom = -1;

        public bool isPlaying { get { return playFrom >= 0 && Time.time >= playFrom; } }

        public void Play() { playFrom = Time.time; }

        public void PlayDelayed(float delay) { playFrom = Time.time + delay; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int subMeshCount = 1;

        // Merged into one sub-mesh, or one sub-mesh per part.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true)
        {
            List<Vector3> all = new List<Vector3>();
            foreach (CombineInstance part in combine)
                foreach (Vector3 v in part.mesh.vertices)
                    all.Add(part.transform.MultiplyPoint(v));
            vertices = all.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    // Blank placeholders: the art is not here.
    public class Material : Object { }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        internal string text;

        public override string ToString() { return text; }
    }

    public static class Physics
    {
        // Every collider on the ray, nearest first; a collider is a box (see Renderer.bounds).
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject o in Engine.Objects)
            {
                if (!o.activeInHierarchy || o.GetComponent<Collider>() == null) continue;
                Bounds box = Engine.Box(o.transform);
                float near = 0, far = float.MaxValue;
                if (Slab(ray.origin.x, ray.direction.x, box.min.x, box.max.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, box.min.y, box.max.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, box.min.z, box.max.z, ref near, ref far))
                    hits.Add(new RaycastHit { point = ray.origin + ray.direction * near, distance = near, transform = o.transform });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Slab(float origin, float dir, float lo, float hi, ref float near, ref float far)
        {
            if (dir == 0) return origin >= lo && origin <= hi;
            float t1 = (lo - origin) / dir, t2 = (hi - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
