// Stand-in for UnityEngine (sprites): Sprite, and UnityEngine.U2D.SpriteAtlas.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        // A blank sprite over a blank 2x2 texture, for placeholders.
        public Sprite()
        {
            texture = new Texture2D();
            rect = new Rect(0f, 0f, texture.width, texture.height);
            pivot = new Vector2(rect.width / 2f, rect.height / 2f);
            pixelsPerUnit = 100f;
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's bottom-left corner, as Unity reports it.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        /// <summary>pivot is relative to rect (0..1); the rect must lie inside the texture.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            if (rect.x < 0f || rect.y < 0f || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Could not create sprite ({0}, {1}, {2}, {3}) from a {4}x{5} texture.",
                    rect.x, rect.y, rect.width, rect.height, texture.width, texture.height));
            }
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>The atlas's packed sprites are engine data: each name asked for answers with a blank sprite of that name.</summary>
    public class SpriteAtlas : Object
    {
        private Texture2D _page;

        public SpriteAtlas()
        {
        }

        public Sprite GetSprite(string name)
        {
            if (_page == null) _page = new Texture2D { name = this.name };
            Sprite sprite = Sprite.Create(_page, new Rect(0f, 0f, _page.width, _page.height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
