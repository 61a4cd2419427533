/*
 * Collects one score per attempt in four lists (pronunciation, impression, fluency, proper)
 * through the shared GetInstance object, and turns each list into an average on a 0–100 scale.
 * isWarning lowers pronunciation and fluency by 0.05 per warning before scaling, and zeroes them
 * once it passes 10 or 20 respectively. Each Get method calls Average, which throws
 * InvalidOperationException on an empty list, so at least one matching Set call must come first.
 */
using System.Collections.Generic;
using System.Linq;

namespace Project.Common
{
    /// <summary>
    /// 録音判定結果格納用
    /// </summary>
    public class ScoreManager
    {
        #region 技術的フィールド

        /// <summary>
        /// クラスのインスタンス
        /// </summary>
        private static ScoreManager _instance;

        /// <summary>
        /// 発音スコア格納用
        /// </summary>
        private List<float> isPronunciations = new List<float>();

        /// <summary>
        /// 印象スコア格納用
        /// </summary>
        private List<float> isImpressions = new List<float>();

        /// <summary>
        /// 流暢さスコア格納用
        /// </summary>
        private List<float> isFluencys = new List<float>();

        /// <summary>
        /// 適正スコア格納用
        /// </summary>
        private List<float> isPropers = new List<float>();

        /// <summary>
        /// 録音データの停止ボタンを押した機
        /// </summary>
        public bool isSkip;

        /// <summary>
        /// Warningが出たときにすぐに0点表示にすると回収できなくなるので、
        /// 減点式にするため、Warningが出るたびに増減させる
        /// </summary>
        public int isWarning;

        /// <summary>
        /// クラスのインスタンスを取得します
        /// </summary>
        /// <returns></returns>
        public static ScoreManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ScoreManager();
                // The first GetInstance call also resets the flags and lists, and later calls
                // return the same object.
                _instance.Initialize();
            }
            return _instance;
        }

        public ScoreManager()
        {
        }

        /// <summary>
        /// 保持している値すべて初期化
        /// </summary>
        public void Initialize()
        {
            isSkip = false;
            isWarning = 0;

            isPronunciations.Clear();
            isImpressions.Clear();
            isFluencys.Clear();
            isPropers.Clear();
        }

        /// <summary>
        /// 発音額の平均算出
        /// </summary>
        /// <returns></returns>
        public float GetPronunciation()
        {
            float val = 0.0f;
            // More than 10 warnings give 0. Otherwise each warning removes 0.05 before scaling, so
            // an average of 0.8 with 4 warnings gives (0.8 − 0.2) × 100 = 60.
            if (isWarning > 10)
            {
                val = 0.0f;
            }
            else
            {
                val = isPronunciations.Average();
                val -= isWarning * 0.05f;
            }

            return val * 100;
        }

        /// <summary>
        /// 印象の平均算出
        /// </summary>
        /// <returns></returns>
        public float GetImpression()
        {
            // This mean, and the one in GetProper, is scaled by 100 with no warning adjustment.
            return isImpressions.Average() * 100;
        }

        /// <summary>
        /// 流暢さの平均算出
        /// </summary>
        /// <returns></returns>
        public float GetFluency()
        {
            float val = 0.0f;
            // Fluency tolerates up to 20 warnings, and the result is clamped at 0, so an average
            // of 0.5 with 12 warnings gives 0.
            if (isWarning > 20)
            {
                val = 0.0f;
            }
            else
            {
                val = isFluencys.Average();
                val -= isWarning * 0.05f;
                if (val < 0)
                {
                    val = 0;
                }
            }
            return val * 100;
        }

        /// <summary>
        /// 適正の平均算出
        /// </summary>
        /// <returns></returns>
        public float GetProper()
        {
            return isPropers.Average() * 100;
        }

        /// <summary>
        /// 発音額登録
        /// </summary>
        /// <param name="inVolue"></param>
        public void SetPronunciation(float inVolue)
        {
            // Each call adds one entry, so repeated calls for the same attempt weigh that attempt
            // more in the average.
            isPronunciations.Add(inVolue);
        }

        /// <summary>
        /// 印象度登録
        /// </summary>
        /// <param name="inVolue"></param>
        public void SetImpression(float inVolue)
        {
            isImpressions.Add(inVolue);
        }

        /// <summary>
        /// 流暢さ登録
        /// </summary>
        /// <param name="inVolue"></param>
        public void SetFluency(float inVolue)
        {
            isFluencys.Add(inVolue);
        }

        /// <summary>
        /// 適正度登録
        /// </summary>
        /// <param name="inVolue"></param>
        public void SetProper(float inVolue)
        {
            isPropers.Add(inVolue);
        }
        #endregion
    }
}
