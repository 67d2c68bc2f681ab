// Stand-in for UnityEngine.UI: Graphic, MaskableGraphic, Text, Image, RawImage (state only, no rendering).
using System;
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;
        private Color m_Color = Color.white;
        private Material m_Material;
        private Coroutine m_Tween;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get; set; } = true;

        /// <summary>The shared UI material, used by every graphic that has none of its own.</summary>
        public static Material defaultGraphicMaterial
        {
            get { return s_DefaultMaterial != null ? s_DefaultMaterial : (s_DefaultMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var found = GetComponents<CanvasRenderer>();
                return found.Length > 0 ? found[0] : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        /// <summary>Fades the CanvasRenderer's colour (not color) to targetColor over duration.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB = true)
        {
            if (!useRGB && !useAlpha) return;
            CanvasRenderer cr = canvasRenderer;
            Color from = cr.GetColor();
            Color to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
            if (m_Tween != null) { StopCoroutine(m_Tween); m_Tween = null; }
            if (duration <= 0f || !IsActive()) { cr.SetColor(to); return; }
            m_Tween = StartCoroutine(Tween(cr, from, to, duration, ignoreTimeScale));
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        private IEnumerator Tween(CanvasRenderer cr, Color from, Color to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                if (cr == null) yield break;
                cr.SetColor(Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
            }
            m_Tween = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
        public bool supportRichText { get; set; } = true;

        // Estimates: a character is 0.6 of the font size wide, a line 1.15 of it high (times lineSpacing).
        private float CharWidth { get { return fontSize * 0.6f; } }

        /// <summary>
        /// Unity measures with the font's glyphs and skips rich-text tags. Here the width is the
        /// longest line's character count, tags included, times CharWidth, so fontSize 14 and a
        /// 10-character line give 84.
        /// </summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in m_Text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * CharWidth;
            }
        }

        /// <summary>Height of the text wrapped to the rect's width (no wrapping when the rect has no width).</summary>
        public virtual float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float width = rt != null ? rt.rect.width : 0f;
                // Unity runs its text generator with the font. Here, with width 100 and fontSize
                // 10 (CharWidth 6), perLine is 16, so a 40-character line counts as 3 lines and
                // the height is 3 × 10 × 1.15 = 34.5.
                int perLine = width > 0f && CharWidth > 0f ? Math.Max(1, (int)(width / CharWidth)) : 0;
                int lines = 0;
                foreach (var line in m_Text.Split('\n'))
                    lines += perLine == 0 || line.Length == 0 ? 1 : (line.Length + perLine - 1) / perLine;
                return lines * fontSize * 1.15f * lineSpacing;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        public Type type { get; set; } = Type.Simple;
        public bool preserveAspect { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public bool fillClockwise { get; set; } = true;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }
}
