/*
 * Provides a black overlay that fades between clear and opaque, and a separate dimming cover that
 * blocks taps during communication. Both are built on demand under the "uGuiCanvas" object when it
 * exists. The overlay is a lazily created singleton: FadeOut or FadeIn calls Begin, and Update
 * then animates the alpha. The connect cover is a static object that is created and destroyed
 * explicitly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// 画面の暗転（フェード）と通信中表示
    /// </summary>
    public class FadeManager : MonoBehaviour
    {
        /// <summary>フェードにかける秒数</summary>
        const float FADE_TIME = 0.2f;

        static FadeManager s_instance;
        static GameObject s_connectObject;

        Image m_image;
        float m_from;
        float m_to;
        float m_time;
        bool m_isFade;

        static FadeManager GetInstance()
        {
            if (s_instance == null)
            {
                GameObject obj = new GameObject("FadeManager");
                Transform parent = GetCanvas();
                if (parent != null)
                {
                    obj.transform.SetParent(parent, false);
                }
                obj.AddComponent<RectTransform>();
                s_instance = obj.AddComponent<FadeManager>();
                s_instance.m_image = obj.AddComponent<Image>();
                s_instance.m_image.color = new Color(0, 0, 0, 0);
                // Starts fully transparent and lets taps through, so creating it has no visible
                // effect until a fade begins.
                s_instance.m_image.raycastTarget = false;
            }
            return s_instance;
        }

        static Transform GetCanvas()
        {
            GameObject canvas = GameObject.Find("uGuiCanvas");
            return canvas != null ? canvas.transform : null;
        }

        /// <summary>
        /// 暗転する（黒くなる）
        /// </summary>
        public static void FadeOut()
        {
            GetInstance().Begin(1.0f);
        }

        /// <summary>
        /// 暗転から戻す
        /// </summary>
        public static void FadeIn()
        {
            GetInstance().Begin(0.0f);
        }

        /// <summary>
        /// フェード中か
        /// </summary>
        public static bool IsFade()
        {
            // Reports false if the overlay has never been created.
            return s_instance != null && s_instance.m_isFade;
        }

        /// <summary>
        /// 通信中の表示（タップを遮る）を出す
        /// </summary>
        public static void CreateConnectObject()
        {
            // Repeated calls keep the single existing cover instead of stacking more.
            if (s_connectObject != null)
            {
                return;
            }
            s_connectObject = new GameObject("ConnectObject");
            Transform parent = GetCanvas();
            if (parent != null)
            {
                s_connectObject.transform.SetParent(parent, false);
            }
            s_connectObject.AddComponent<RectTransform>();
            Image image = s_connectObject.AddComponent<Image>();
            image.color = new Color(0, 0, 0, 0.5f);
            // Half-transparent black that catches raycasts, so taps do not reach the UI beneath;
            // moving it to the last sibling draws it on top.
            image.raycastTarget = true;
            s_connectObject.transform.SetAsLastSibling();
        }

        /// <summary>
        /// 通信中の表示を消す
        /// </summary>
        public static void ReleaseConnectObject()
        {
            if (s_connectObject != null)
            {
                Destroy(s_connectObject);
                s_connectObject = null;
            }
        }

        void Begin(float to)
        {
            // Moving to the last sibling draws the overlay above the canvas's other children.
            transform.SetAsLastSibling();
            // Starting from the current alpha lets a new fade take over a half-finished one
            // without a jump.
            m_from = m_image.color.a;
            m_to = to;
            m_time = 0;
            m_isFade = true;
            // Taps are blocked for the whole fade.
            m_image.raycastTarget = true;
        }

        void Update()
        {
            if (!m_isFade)
            {
                return;
            }
            m_time += Time.deltaTime;
            // FADE_TIME is 0.2 s, so a FadeOut from clear reaches alpha 0.5 after 0.1 s.
            float rate = Mathf.Clamp01(m_time / FADE_TIME);
            m_image.color = new Color(0, 0, 0, Mathf.Lerp(m_from, m_to, rate));
            if (rate >= 1.0f)
            {
                m_isFade = false;
                // After fading to black the overlay keeps blocking taps; after fading to clear it
                // lets them through.
                m_image.raycastTarget = m_to > 0;
            }
        }
    }
}
