// Stand-in for Unity's UnityEngine.UI.Text: the string and its font settings as plain state; no drawing.
// preferredWidth/preferredHeight are estimates from the characters and the font size
// (half the size for a narrow character, the full size for a wide one, lines of 1.15 times the size).
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public Text()
        {
            m_Color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; SetVerticesDirty(); }
        }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        /// <summary>
        /// This is fixed at 1 in this stub, unlike Unity, which derives it from the canvas scale
        /// factor (and, for a non-dynamic font, from the font sizes).
        /// </summary>
        public float pixelsPerUnit { get { return 1f; } }

        /// <summary>
        /// This is null in this stub, unlike Unity, which returns the font material's texture when
        /// the font has one.
        /// </summary>
        public override Texture mainTexture { get { return null; } }

        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (var line in ShownText().Split('\n'))
                {
                    widest = Mathf.Max(widest, LineWidth(line));
                }
                return widest;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                string shown = ShownText();
                if (shown.Length == 0)
                {
                    return 0f;
                }
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (var line in shown.Split('\n'))
                {
                    int wrapped = 1;
                    if (horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f)
                    {
                        wrapped = Mathf.Max(1, Mathf.CeilToInt(LineWidth(line) / width));
                    }
                    lines += wrapped;
                }
                float lineHeight = fontSize * 1.15f;
                return lineHeight + (lines - 1) * lineHeight * lineSpacing;
            }
        }

        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }

        string ShownText()
        {
            return supportRichText ? Regex.Replace(m_Text, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "") : m_Text;
        }

        float LineWidth(string line)
        {
            float w = 0f;
            foreach (char c in line)
            {
                w += c >= 0x1100 ? fontSize : fontSize * 0.5f;
            }
            return w;
        }
    }
}
