using System;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// コレクション1件分のデータ
    /// </summary>
    [Serializable]
    public class CollectionData
    {
        // アイテムID
        public int id;
        // 並び順
        public int index;
        // カテゴリー
        public InteriorData.Category category;
        // 取得済みか
        public bool isOpen;
    }
}
