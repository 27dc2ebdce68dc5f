// Stand-in for Unity's sprite rendering (Sprite, Renderer, SpriteRenderer, SpriteMask,
// SpriteMaskInteraction). Nothing is drawn: a renderer keeps the sprite, colour and mask setting
// the scripts give it, and a Sprite is only a named asset.
namespace UnityEngine
{
    public class Sprite : Object { }

    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public class SpriteMask : Renderer { }
}
