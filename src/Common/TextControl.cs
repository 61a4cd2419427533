/*
 * Typewriter effect for UI Text. Each registered Text reveals one more character every CHAR_TIME
 * seconds, driven by Update. Entries stay in the list until the whole message is shown or the Text
 * is destroyed, and isMonitored is true while any remain. GetPreviewEndTime estimates the seconds
 * left from the same timing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// 台詞テキストの表示制御
    /// テキストを1文字ずつ表示し、表示が終わるまでを監視する
    /// </summary>
    public class TextControl : MonoBehaviour
    {
        /// <summary>1文字の表示時間</summary>
        private const float CHAR_TIME = 0.05f;

        private class TextInfo
        {
            public Text text;
            public string message;
            public float startTime;
            public int shown;
        }

        private readonly List<TextInfo> m_textInfos = new List<TextInfo>();

        /// <summary>
        /// 音声なしで表示するキャラクター名
        /// </summary>
        private string m_noVoiceName = "";

        /// <summary>
        /// 表示中のテキストがあるか
        /// </summary>
        public bool isMonitored
        {
            get { return m_textInfos.Count > 0; }
        }

        /// <summary>
        /// テキストを1文字ずつ表示する
        /// </summary>
        public void SetText(Text text, string message)
        {
            if (text == null)
            {
                return;
            }
            // Registering a Text again replaces its running animation and blanks it; a null or
            // empty message leaves the Text blank with nothing queued.
            m_textInfos.RemoveAll(x => x.text == text);
            text.text = "";
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            m_textInfos.Add(new TextInfo() { text = text, message = message, startTime = Time.time, shown = 0 });
        }

        /// <summary>
        /// テキストを表示し、表示し終わるまで監視する
        /// </summary>
        public void SetMonitoringText(Text text, string message)
        {
            SetText(text, message);
        }

        /// <summary>
        /// 音声なしで話すキャラクターを設定
        /// </summary>
        public void SetNoVoice(string name)
        {
            m_noVoiceName = name;
        }

        /// <summary>
        /// 表示中のテキストがすべて表示されるまでの時間（秒）
        /// </summary>
        public float GetPreviewEndTime()
        {
            float end = 0f;
            foreach (TextInfo info in m_textInfos)
            {
                // Uses the raw message length, so tag characters count too; for example, 40
                // characters started 1.5 s ago leave 40 × 0.05 − 1.5 = 0.5 s.
                float remain = info.startTime + info.message.Length * CHAR_TIME - Time.time;
                if (remain > end)
                {
                    end = remain;
                }
            }
            return end;
        }

        private void Update()
        {
            // Iterates backwards so that RemoveAt does not skip the following entry.
            for (int i = m_textInfos.Count - 1; i >= 0; i--)
            {
                TextInfo info = m_textInfos[i];
                if (info.text == null)
                {
                    m_textInfos.RemoveAt(i);
                    continue;
                }
                // The first character appears immediately because of the +1; for example, 0.12 s
                // after the start shows min(length, 2 + 1) = 3 characters.
                int count = Mathf.Min(info.message.Length, (int)((Time.time - info.startTime) / CHAR_TIME) + 1);
                // タグは途中で切らない
                while (count < info.message.Length && info.message.LastIndexOf('<', count - 1) > info.message.LastIndexOf('>', count - 1))
                {
                    // Extends the cut while the last '<' before it has no later '>', so tags
                    // appear whole; for "a<b>c" a count of 2 grows to 4, giving "a<b>".
                    count++;
                }
                // The Text is rewritten only when the count changes, not on every frame.
                if (count != info.shown)
                {
                    info.shown = count;
                    info.text.text = info.message.Substring(0, count);
                }
                if (count >= info.message.Length)
                {
                    m_textInfos.RemoveAt(i);
                }
            }
        }
    }
}
