using System;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// クエスト・スペシャル(コラボ)の場所情報
    /// </summary>
    [Serializable]
    public class PlaceInfo : MiddleItem
    {
    }
}
