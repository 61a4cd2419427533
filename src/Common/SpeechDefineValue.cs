using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// 音声認識画面の定数
    /// </summary>
    public static class SpeechDefineValue
    {
        /// <summary>マイクボタン（認識中）の色</summary>
        public static readonly Color MIC_MODE_BUTTON_ACTIVE_COLOR = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        /// <summary>マイクボタン（待機中）の色</summary>
        public static readonly Color MIC_MODE_BUTTON_WAIT_COLOR = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    }
}
