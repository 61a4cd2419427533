/*
 * Serializable record for a middle item: an ID, English and Japanese names that default to empty
 * strings, and an order number.
 */
using System;

namespace Project.Common
{
    /// <summary>
    /// 中項目(クエストの場所、ストーリーのエピソード、SayIt、ロールプレイ)の共通データ
    /// </summary>
    [Serializable]
    public class MiddleItem
    {
        public int id;
        public string middleItemNameEn = string.Empty;
        public string middleItemNameJp = string.Empty;
        public int orderNo;
    }
}
