/*
 * Fills one heading of the organization result list. The number widget gets the question number,
 * the score text appears only for sentence scramble content, and the base image is tinted gray or
 * white.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Result
{
    /// <summary>
    /// 機関版リザルトの振り返り一覧の見出し(問題番号・得点)
    /// </summary>
    public class OrgResultListController : MonoBehaviour
    {
        [SerializeField]
        private LayoutUGUINumber m_number;
        [SerializeField]
        private Text m_scoreText;
        [SerializeField]
        private Image m_base;

        /// <summary>
        /// 見出しの設定。得点は単語並び替えのときだけ表示する。grayがtrueなら見出しを灰色にする
        /// </summary>
        public void SetRole(Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase contentCase, int no, int score, bool gray)
        {
            m_number.SetNumber(no);

            if (contentCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE)
            {
                // A score of 80 shows "80点".
                m_scoreText.text = score.ToString() + "点";
            }
            else
            {
                // Clearing the text matters when a heading is reused, so no stale score remains
                // for other content.
                m_scoreText.text = string.Empty;
            }

            // Gray is half intensity with full alpha, so the image colours are multiplied by 0.5.
            m_base.color = gray ? new Color(0.5f, 0.5f, 0.5f, 1) : Color.white;
        }
    }
}
