/*
 * Speech training whose LoadContents first calls LoadSpeachTrainingAssetBundleORG for the current
 * PackId, then runs the base load of questions and dictionaries and returns the base result.
 */
using Project.Common;

namespace Project.Training
{
    /// <summary>
    /// 団体向けスピーチトレーニングの出題ループ
    /// お手本音声は団体用の教材から読む
    /// </summary>
    public class SpeachTrainingControllerORG : SpeachTrainingController
    {
        /// <summary>
        /// 団体用の教材と辞書を読み込む
        /// </summary>
        protected override bool LoadContents()
        {
            DataManager.Instance.LoadSpeachTrainingAssetBundleORG(Manager.PackId);
            return base.LoadContents();
        }
    }
}
