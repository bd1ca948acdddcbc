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
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public sealed class Texture2D : Texture
    {
        // The downloaded file as is (no decoding).
        [NonSerialized] internal byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public byte[] GetRawTextureData()
        {
            return data ?? new byte[0];
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        internal Vector2 pivot;

        private Sprite()
        {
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

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = pivot;
            return sprite;
        }
    }

    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length
        {
            get { return 0f; }
        }
    }
}
