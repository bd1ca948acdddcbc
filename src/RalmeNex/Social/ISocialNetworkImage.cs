using System;
using UnityEngine;

namespace RalmeNex.Social
{
    /// <summary>
    /// A picture loaded on request. Width and Height are the requested size.
    /// </summary>
    public interface ISocialNetworkImage
    {
        void Load(Action<ISocialNetworkImage> callback);
        Texture2D Image { get; }
        bool IsLoaded { get; }
        int Width { get; }
        int Height { get; }
    }
}
