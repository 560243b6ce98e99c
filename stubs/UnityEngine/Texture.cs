// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Cubemap and Sprite: blank image assets with sizes only (nothing is drawn).
namespace UnityEngine
{
    public abstract class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D() : this(2, 2) { }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored in this stub, whereas Unity's RenderTexture keeps it as
        /// its depth-buffer bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        internal RenderTexture() : this(256, 256, 24) { }
    }

    public class Cubemap : Texture { }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D();
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
    }
}
