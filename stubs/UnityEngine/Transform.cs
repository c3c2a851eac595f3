// A plain stand-in for the Unity engine: a transform with a position, Euler angles and a scale,
// under an optional parent.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Euler angles are kept exactly as set here, negative or past 360, while Unity reports
    /// eulerAngles and localEulerAngles within 0 to 360.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // Setting the parent keeps the world position, as Unity does.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                SetParent(value);
                position = world;
            }
        }

        internal void SetParent(Transform value)
        {
            if (!(parentTransform is null)) parentTransform.children.Remove(this);
            parentTransform = value;
            if (!(value is null)) value.children.Add(this);
        }

        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.localToWorldMatrix.MultiplyPoint(localPosition); }
            set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }

        // Angles add up along the parents; enough for the flat hierarchies of this game.
        public Vector3 eulerAngles
        {
            get { return parentTransform is null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentTransform is null ? value : value - parentTransform.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return new Quaternion(eulerAngles); }
            set { eulerAngles = value.euler; }
        }

        public Quaternion localRotation
        {
            get { return new Quaternion(localEulerAngles); }
            set { localEulerAngles = value.euler; }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localEulerAngles, localScale);
                return parentTransform is null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 v = Quaternion.Unrotate(localEulerAngles, p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
                if (child.gameObject.name == name) return child;
            return null;
        }
    }
}
