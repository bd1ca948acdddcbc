// Stand-in for UnityEngine (engine core): ScriptableObject and the art assets (blank placeholders: no pixels, no sound).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Instance of " + type.Name + " couldn't be created because it is abstract or not a ScriptableObject.");
                return null;
            }
            // No Awake or OnEnable runs on the new instance, unlike Unity, which calls both.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
    }

    public sealed class Sprite : Object
    {
        private readonly Rect rect;
        private readonly Vector2 pivot;

        internal Sprite(Rect rect, Vector2 pivot)
        {
            this.rect = rect;
            this.pivot = pivot;
        }

        // Local bounds around the pivot, in units of 100 pixels.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / 100f, rect.height / 100f, 0f);
                Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }
    }
}
