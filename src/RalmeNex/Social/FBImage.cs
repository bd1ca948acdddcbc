/*
 * Wraps a profile picture URL with its requested size and loads the texture on demand through
 * TextureLoader. IsLoaded becomes true once the load callback has stored a texture.
 */
using UnityEngine;
using RalmeNex;

namespace RalmeNex.Social
{
    public class FBImage : ISocialNetworkImage
    {
        public FBImage(string photoUrl, int width, int height)
        {
            url = photoUrl;
            Debug.Log(url);
            this.width = width;
            this.height = height;
        }

        public void Load(System.Action<ISocialNetworkImage> callback)
        {
            // The texture is stored before the callback runs, so the callback can read Image. A
            // null callback just loads.
            Utils.Network.TextureLoader.LoadTexture(url, (t) =>
            {
                image = t;
                if (callback != null) callback(this);
            });
        }

        #region ISocialNetworkImage implementation

        private Texture2D image;

        private int width;
        private int height;
        private string url;

        public Texture2D Image
        {
            get
            {
                return image;
            }
        }

        public bool IsLoaded
        {
            get
            {
                return Image != null;
            }
        }

        /// <summary>
        /// Width and Height return the constructor arguments, not the size of the loaded texture.
        /// </summary>
        public int Width
        {
            get
            {
                return width;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
        }

        #endregion
    }
}
