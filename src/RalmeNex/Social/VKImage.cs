/*
 * Keeps an image URL and its declared size and loads the texture on demand through TextureLoader.
 * The texture is stored before the callback runs, so the callback already sees Image set. Width
 * and Height return the constructor values, not the loaded texture's size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RalmeNex.Utils.Network;

namespace RalmeNex.Social
{
	public class VKImage: ISocialNetworkImage
	{
		private Texture2D image;
        private int width;
        private int height;
		private string url;

		public VKImage (string url, int width, int height)
		{
            this.url = url;
            this.width = width;
            this.height = height;
		}

		public void Load (Action<ISocialNetworkImage> callback)
		{
			TextureLoader.LoadTexture (url, (Texture2D t) => { 
				image = t; 
				if (callback != null) callback(this);
			});
		}
		
		public Texture2D Image
		{
			get { return image; }
		}

		public bool IsLoaded
		{
			// Stays false until a Load callback has stored a non-null texture.
			get { return null != Image; }
		}

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }
	}
}
