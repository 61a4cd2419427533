using System;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// ロールプレイのサブカテゴリー情報
    /// </summary>
    [Serializable]
    public class SubCategoryInfo : MiddleItem
    {
    }
}
