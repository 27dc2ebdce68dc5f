// Stand-in for Unity's sprite rendering (Sprite, Renderer, SpriteRenderer, SpriteMask,
// SpriteMaskInteraction). Nothing is drawn: a renderer keeps the colour and mask setting the
// scripts give it, and a Sprite is only a named asset.
namespace UnityEngine
{
    public class Sprite : Object { }

    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1 }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public class SpriteMask : Renderer { }
}
