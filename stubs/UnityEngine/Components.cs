// Stand-in for UnityEngine (engine core): Component, Behaviour, Transform and the built-in components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
        }

        public Transform transform
        {
            get { return gameObjectRef.transformRef; }
        }

        internal override string GetName()
        {
            return gameObjectRef != null ? gameObjectRef.name : "";
        }

        internal override void SetName(string value)
        {
            if (gameObjectRef != null)
            {
                gameObjectRef.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return gameObjectRef.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectRef.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            gameObjectRef.SendMessage(methodName);
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                Runtime.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && !destroyed && gameObjectRef.activeInHierarchy; }
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentRef;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 localPositionField;
        [NonSerialized] internal Quaternion localRotationField = Quaternion.identity;
        [NonSerialized] internal Vector3 localScaleField = Vector3.one;

        protected Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        // World space is parent position + local position (rotation and scale do not move children).
        public Vector3 position
        {
            get { return parentRef == null ? localPositionField : parentRef.position + localPositionField; }
            set { localPositionField = parentRef == null ? value : value - parentRef.position; }
        }

        public Quaternion rotation
        {
            // Reads and writes the local rotation as it is; Unity composes it with every parent's
            // rotation.
            get { return localRotationField; }
            set { localRotationField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentRef != null)
                {
                    t = t.parentRef;
                }
                return t;
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; t != null; t = t.parentRef)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform a child of itself");
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentRef != null)
            {
                parentRef.children.Remove(this);
            }
            parentRef = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Runtime.ActivationChanged(gameObject, wasActive);
        }

        public void SetAsFirstSibling()
        {
            // A transform without a parent keeps its place; Unity would move it first among the
            // scene's root objects.
            if (parentRef != null)
            {
                parentRef.children.Remove(this);
                parentRef.children.Insert(0, this);
            }
        }

        // Takes over another transform's place in the hierarchy (a GameObject swapping Transform for RectTransform).
        internal void CopyPlacement(Transform other)
        {
            localPositionField = other.localPositionField;
            localRotationField = other.localRotationField;
            localScaleField = other.localScaleField;
            parentRef = other.parentRef;
            if (parentRef != null)
            {
                parentRef.children[parentRef.children.IndexOf(other)] = this;
            }
            children.AddRange(other.children);
            foreach (Transform child in children)
            {
                child.parentRef = this;
            }
            other.children.Clear();
            other.parentRef = null;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            // Built from sizeDelta and pivot alone; Unity also takes the anchors and the parent's
            // size into account.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Component c in Runtime.components)
                {
                    Camera camera = c as Camera;
                    if (camera != null && !camera.destroyed && camera.isActiveAndEnabled)
                    {
                        if (camera.gameObjectRef.tag == "MainCamera")
                        {
                            return camera;
                        }
                        // Falls back to the first active camera when none is tagged MainCamera,
                        // where Unity returns null.
                        if (first == null)
                        {
                            first = camera;
                        }
                    }
                }
                return first;
            }
        }

        // A 2D orthographic camera: the screen point is the world point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(position);
        }
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Changes no state here; Unity switches the animator to the named state.
        /// </summary>
        public void Play(string stateName)
        {
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }
}
