/*
 * Serializable small chart entry holding a map index, a label and progress as numerator over
 * denominator, for example 3 of 10.
 */
using System;

namespace Project.Home
{
    /// <summary>
    /// 冒険チャート小項目
    /// </summary>
    [Serializable]
    public class StudyChartSmallItem
    {
        public int mapIndex;
        public string labelName = string.Empty;
        // 進捗(分子/分母)
        public int molecule;
        public int denominator;
    }
}
