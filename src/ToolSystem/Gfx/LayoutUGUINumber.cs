/*
 * Stores an integer and writes it to the child Text components in the order
 * GetComponentsInChildren returns them. One Text gets the whole string. With several Texts, each
 * gets one character, aligned to the right.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// 数値表示
    /// テキストが1つなら数値をそのまま表示し、複数なら1桁ずつ右詰めで表示する
    /// （桁数を超えた上位の桁は表示しない。例：2桁で105は"05"）。
    /// </summary>
    public class LayoutUGUINumber : MonoBehaviour
    {
        private int m_number;

        /// <summary>
        /// 表示中の数値
        /// </summary>
        public int Number
        {
            get { return m_number; }
        }

        /// <summary>
        /// 数値設定
        /// </summary>
        public void SetNumber(int number)
        {
            m_number = number;

            Text[] texts = GetComponentsInChildren<Text>(true);
            string value = number.ToString();
            // With no Text children, the loop body never runs and only m_number changes.
            if (texts.Length == 1)
            {
                texts[0].text = value;
                return;
            }
            for (int i = 0; i < texts.Length; i++)
            {
                // 最後のテキストが1の位
                int index = value.Length - (texts.Length - i);
                texts[i].text = index >= 0 ? value[index].ToString() : "";
            }
        }
    }
}
