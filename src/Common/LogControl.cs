/*
 * Builds a conversation log under this object with one Text row per scenario line, and destroys
 * the whole log when it is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// 会話ログ画面
    /// 会話を1行ずつ表示し、タップで閉じる
    /// </summary>
    public class LogControl : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// ログを表示する（Log1, Log2, ... に「話者: 英文 / 日本語」）
        /// </summary>
        public void SetLogList(List<ScenarioData.ScenarioDetails> logList)
        {
            for (int i = 0; i < logList.Count; i++)
            {
                ScenarioData.ScenarioDetails detail = logList[i];
                // Rows are added after any existing children, so calling this twice shows the log
                // twice.
                GameObject row = new GameObject("Log" + (i + 1));
                row.AddComponent<RectTransform>();
                row.transform.SetParent(transform, false);
                // An empty speaker name is shown as Player; otherwise the name goes through
                // PlayData.GetCharName.
                string name = string.IsNullOrEmpty(detail.Name) ? "Player" : PlayData.GetCharName(detail.Name);
                string line = name + ": ";
                // The English part and its separator are left out when empty, which gives "Name:
                // Japanese" instead of "Name: English / Japanese".
                if (!string.IsNullOrEmpty(detail.EnglishText))
                {
                    line += detail.EnglishText + " / ";
                }
                line += detail.JapaneseText;
                row.AddComponent<Text>().text = line;
            }
        }

        /// <summary>
        /// タップで閉じる
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            Destroy(gameObject);
        }
    }
}
