/*
 * Serializable record of one owned furniture item, held as plain public fields with no logic;
 * rarity and display order sit alongside the counts.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// 所持アイテム(家具)1件分のデータ
    /// </summary>
    [Serializable]
    public class Item
    {
        // アイテムID(先頭3桁が分類番号)
        public int itemId;
        // 所持数(未設置の数)
        public int num;
        // 最大所持数
        public int maxNum;
        // カテゴリー番号
        public int category;
        // 分類番号(InteriorManager.GetClassificationNoと同じ値)
        public int classification;
        public int rarity;
        public int displayOrder;
    }
}
