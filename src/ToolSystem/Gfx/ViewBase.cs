/*
 * Represents one layout object. Its position goes through TransformData, its color is pushed to
 * every graphic below it, and it keeps a timer-based animation state. Animations are not sampled:
 * Play only records names, a loop flag and a length in seconds. IsPlaying compares scaled elapsed
 * time to that length and turns non-looping playback off once it is reached. Elapsed time is a
 * stored base plus (Time.time − resume time) × scale. Changing TimeScale folds the time so far
 * into the base, so a new speed applies only from that moment.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウト上の1ビュー（1オブジェクト）
    /// 位置・カラー・表示状態と、名前付きアニメーションの再生状態を持つ。
    /// アニメーションのフレームデータを持たないラベルは、開始したフレームの間だけ再生中となる。
    /// </summary>
    public class ViewBase
    {
        /// <summary>
        /// レイアウトの再生フレームレート
        /// </summary>
        public const float FRAME_RATE = 30f;

        private readonly GameObject m_gameObject;
        private readonly TransformData m_transformData;
        private Color m_color = Color.white;

        // アニメーション状態
        private string m_animName;
        /// <summary>
        /// Set to the started name by Play when no stop name is given.
        /// </summary>
        private string m_stopName;
        private bool m_isPlaying;
        private bool m_isLoop;
        private float m_length;
        /// <summary>
        /// Seconds already accumulated and scaled before m_resumeTime.
        /// </summary>
        private float m_elapsedBase;
        private float m_resumeTime;
        private float m_timeScale = 1f;

        public ViewBase(GameObject gameObject)
        {
            m_gameObject = gameObject;
            m_transformData = new TransformData(this);
            // Without a RectTransform, the base position stays (0,0) and later position writes do
            // nothing.
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            if (rect != null)
            {
                m_transformData.Load(rect.anchoredPosition);
            }
        }

        /// <summary>
        /// ビューのオブジェクト
        /// </summary>
        public GameObject gameObject { get { return m_gameObject; } }

        /// <summary>
        /// ビューID（オブジェクト名から種別表記と(Clone)を除いたもの）
        /// </summary>
        public string ID
        {
            get
            {
                // Example: "Icon (2)(Clone)" becomes "Icon (2)" and then "Icon". Everything from
                // the first " (" onward is dropped.
                string id = m_gameObject.name.Replace("(Clone)", "");
                int index = id.IndexOf(" (");
                return index >= 0 ? id.Substring(0, index) : id;
            }
        }

        /// <summary>
        /// 表示状態
        /// </summary>
        public bool enabled
        {
            // Reads activeSelf, so a view under an inactive parent still reports enabled.
            get { return m_gameObject.activeSelf; }
            set { m_gameObject.SetActive(value); }
        }

        //-------------------------------------------------
        // 位置
        public TransformData TransformData { get { return m_transformData; } }
        public float X { get { return m_transformData.X; } set { m_transformData.X = value; } }
        public float Y { get { return m_transformData.Y; } set { m_transformData.Y = value; } }
        /// <summary>
        /// Center values are only stored; nothing here applies them to the RectTransform.
        /// </summary>
        public float CenterX { get { return m_transformData.CenterX; } set { m_transformData.CenterX = value; } }
        public float CenterY { get { return m_transformData.CenterY; } set { m_transformData.CenterY = value; } }
        public float MoveX { get { return m_transformData.MoveX; } set { m_transformData.MoveX = value; } }
        public float MoveY { get { return m_transformData.MoveY; } set { m_transformData.MoveY = value; } }

        /// <summary>
        /// 位置情報をRectTransformへ反映
        /// </summary>
        internal void ApplyPositionX()
        {
            RectTransform rect = m_gameObject.GetComponent<RectTransform>();
            if (rect != null)
            {
                // Only x is rewritten, and y keeps the RectTransform's current value.
                rect.anchoredPosition = new Vector2(m_transformData.X + m_transformData.MoveX, rect.anchoredPosition.y);
            }
        }

        internal void ApplyPositionY()
        {
            RectTransform rect = m_gameObject.GetComponent<RectTransform>();
            if (rect != null)
            {
                // Mirrors ApplyPositionX for the y component only.
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, m_transformData.Y + m_transformData.MoveY);
            }
        }

        //-------------------------------------------------
        // カラー
        /// <summary>
        /// カラー（このビューと配下のグラフィックに乗る）
        /// </summary>
        public Color Col
        {
            get { return m_color; }
            set
            {
                m_color = value;
                // Inactive children are colored too. m_color is only the last value set here and
                // is not read back from the graphics. LayoutUGUIButton.SetValidColor can later
                // overwrite these colors, and this setter overwrites its tint.
                foreach (Image image in m_gameObject.GetComponentsInChildren<Image>(true))
                {
                    image.color = value;
                }
                foreach (RawImage image in m_gameObject.GetComponentsInChildren<RawImage>(true))
                {
                    image.color = value;
                }
                foreach (Text text in m_gameObject.GetComponentsInChildren<Text>(true))
                {
                    text.color = value;
                }
            }
        }

        public void SetColor(Color color)
        {
            Col = color;
        }

        //-------------------------------------------------
        // アニメーション
        /// <summary>
        /// 最後に開始したアニメーション名
        /// </summary>
        public string AnimName { get { return m_animName; } }

        /// <summary>
        /// 再生の終わりに止まるアニメーション名
        /// </summary>
        public string StopAnimName { get { return m_stopName; } }

        /// <summary>
        /// 再生速度（0で一時停止）
        /// </summary>
        public float TimeScale
        {
            get { return m_timeScale; }
            set
            {
                // Elapsed is read with the old scale before it changes. Example: after 2 s at
                // scale 1, setting 0.5 stores base 2 and resumes now, so 2 more seconds give an
                // elapsed time of 3.
                m_elapsedBase = Elapsed;
                m_resumeTime = Time.time;
                m_timeScale = value;
            }
        }

        /// <summary>
        /// ループ再生中か
        /// </summary>
        public bool IsLoop { get { return m_isPlaying && m_isLoop; } }

        private float Elapsed
        {
            get { return m_elapsedBase + (Time.time - m_resumeTime) * m_timeScale; }
        }

        private void Play(string name, string endName, bool isLoop, float length)
        {
            m_animName = name;
            // ?? keeps the started name as the stop name when none is given.
            m_stopName = endName ?? name;
            m_isLoop = isLoop;
            m_length = length;
            // Each start resets elapsed time to 0, counted from the current Time.time, but
            // TimeScale is kept.
            m_elapsedBase = 0f;
            m_resumeTime = Time.time;
            m_isPlaying = true;
        }

        /// <summary>
        /// goラベルを再生してstopラベルで止める
        /// </summary>
        public void StartAnimGoStop(string goName, string stopName = null)
        {
            // Length 0 without looping: IsPlaying turns false on the first check whose elapsed
            // time is above 0, normally in a later frame.
            Play(goName, stopName, false, 0f);
        }

        /// <summary>
        /// goラベルを再生してloopラベルを繰り返す
        /// </summary>
        public void StartAnimLoop(string goName, string loopName = null)
        {
            // Looping with length 0: IsPlaying stays true until StopAnim, because looping skips
            // the time check.
            Play(goName, loopName, true, 0f);
        }

        /// <summary>
        /// 指定フレーム区間を再生して終端フレームで止める
        /// </summary>
        public void StartAnimGoStopFrame(int startFrame, int endFrame)
        {
            // The frame variants keep the current names and only set the length, from the frame
            // difference. Example: frames 0 to 15 at 30 fps give 0.5 s.
            Play(m_animName, m_stopName, false, (endFrame - startFrame) / FRAME_RATE);
        }

        /// <summary>
        /// 指定フレーム区間を繰り返す
        /// </summary>
        public void StartAnimLoopFrame(int startFrame, int endFrame)
        {
            // Same length rule as StartAnimGoStopFrame, but looping, so IsPlaying never ends it on
            // time.
            Play(m_animName, m_stopName, true, (endFrame - startFrame) / FRAME_RATE);
        }

        /// <summary>
        /// 初期アニメーションを再生
        /// </summary>
        public void StartAnimDefault()
        {
            // Plays the "default" label, which stops on itself with length 0, like
            // StartAnimGoStop.
            Play("default", null, false, 0f);
        }

        /// <summary>
        /// アニメーション停止
        /// </summary>
        public void StopAnim()
        {
            // Names and timing are kept, so AnimName still reports the last animation.
            m_isPlaying = false;
        }

        /// <summary>
        /// 再生中か（ループは止めるまで再生中）
        /// </summary>
        public bool IsPlaying()
        {
            // A stopped animation returns false and a looping one returns true, with no time check
            // in either case.
            if (!m_isPlaying || m_isLoop)
            {
                return m_isPlaying;
            }
            float elapsed = Elapsed;
            // elapsed > 0 keeps a zero-length animation playing during the frame it started, and
            // 0.0001 s absorbs float error at the end. With TimeScale 0, elapsed stays fixed, so
            // playback does not finish while paused.
            if (elapsed > 0f && elapsed + 0.0001f >= m_length)
            {
                // The finished state is recorded only here, so the flag stays true until IsPlaying
                // is called.
                m_isPlaying = false;
            }
            return m_isPlaying;
        }
    }
}
