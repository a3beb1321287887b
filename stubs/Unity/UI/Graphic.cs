// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Image, RawImage, Text), the Outline
// effect and the masks. Nothing is drawn: they hold their state, size themselves (SetNativeSize, Text's
// preferred size estimated from the text and font size) and answer raycasts.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;

        [SerializeField] Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        // Without a material of its own a graphic uses the shared default UI material, as in Unity.
        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default")));
            set => m_Material = value;
        }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();

        public virtual void SetNativeSize() { }

        protected void SetSize(float w, float h)
        {
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(w, h);
        }

        // Whether a hit at the screen point passes the canvas groups and masks above this graphic.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var c in t.GetComponents<Behaviour>())
                {
                    if (c is CanvasGroup g && g.enabled && !g.blocksRaycasts) return false;
                    if ((c is Mask || c is RectMask2D) && c.isActiveAndEnabled
                        && !RectTransformUtility.RectangleContainsScreenPoint((RectTransform)t, sp, eventCamera)) return false;
                }
                var canvasHere = t.GetComponent<Canvas>();
                if (canvasHere != null && canvasHere.overrideSorting) break;
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        // The sprite's pixel size (at the usual 100 pixels per unit).
        public override void SetNativeSize()
        {
            if (m_Sprite != null) SetSize(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get => m_Texture; set => m_Texture = value; }

        public override void SetNativeSize()
        {
            if (m_Texture != null)
                SetSize(Mathf.Round(m_Texture.width * m_UVRect.width), Mathf.Round(m_Texture.height * m_UVRect.height));
        }
    }

    public class Text : MaskableGraphic
    {
        const float LineHeight = 1.15f;
        static readonly Regex Tags = new Regex("</?(b|i|size|color)(=[^>]*)?>");

        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }

        // Estimated without a font: a CJK character is as wide as the font size, others about half.
        public float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (var line in Lines()) w = Mathf.Max(w, LineWidth(line));
                return w;
            }
        }

        // The lines wrapped to the rect's width, times the line height.
        public float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = 0;
                foreach (var line in Lines())
                    lines += width > 0 ? Mathf.Max(1, Mathf.CeilToInt(LineWidth(line) / width)) : 1;
                return lines * m_FontSize * LineHeight;
            }
        }

        string[] Lines() => m_Text.Length == 0 ? new string[0] : Tags.Replace(m_Text, "").Split('\n');

        float LineWidth(string line)
        {
            float w = 0;
            foreach (char c in line) w += c >= 0x2E80 ? 1f : 0.55f;
            return w * m_FontSize * (m_FontStyle == FontStyle.Normal ? 1f : 1.05f);
        }
    }

    public class Outline : UIBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
        public Vector2 effectDistance { get => m_EffectDistance; set => m_EffectDistance = value; }
    }

    // Masks clip raycasts to their rect (see Graphic.Raycast).
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour { }
}
