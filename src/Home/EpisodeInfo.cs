using System;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// ストーリーのエピソード情報
    /// </summary>
    [Serializable]
    public class EpisodeInfo : MiddleItem
    {
    }
}
