// Stand-in for Unity's UnityEngine.CanvasRenderer: the alpha and color a Graphic is drawn with. A cross-fade
// started by Graphic.CrossFadeAlpha/CrossFadeColor runs in game time (Time.time); no drawing.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        Color m_color = Color.white;
        Color m_fadeFrom = Color.white;
        Color m_fadeTo = Color.white;
        float m_fadeStart;
        float m_fadeDuration;
        bool m_fading;

        public bool cull { get; set; }

        public Color GetColor()
        {
            if (m_fading)
            {
                // Unity's Graphic moves the renderer's color each frame with a tween, but here the
                // fade is worked out when the color is read: a fade started at 2 lasting 0.5, read
                // at 2.25, gives t 0.5, halfway.
                float t = m_fadeDuration <= 0f ? 1f : (Time.time - m_fadeStart) / m_fadeDuration;
                if (t >= 1f)
                {
                    m_color = m_fadeTo;
                    m_fading = false;
                }
                else
                {
                    return Color.Lerp(m_fadeFrom, m_fadeTo, t);
                }
            }
            return m_color;
        }

        public void SetColor(Color color)
        {
            m_fading = false;
            m_color = color;
        }

        public float GetAlpha()
        {
            return GetColor().a;
        }

        public void SetAlpha(float alpha)
        {
            var c = GetColor();
            c.a = alpha;
            SetColor(c);
        }

        internal void StartFade(Color target, float duration)
        {
            m_fadeFrom = GetColor();
            m_fadeTo = target;
            m_fadeStart = Time.time;
            m_fadeDuration = duration;
            m_fading = true;
        }
    }
}
