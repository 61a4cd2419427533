using System;

namespace Project.Home
{
    /// <summary>
    /// 冒険チャート中項目
    /// </summary>
    [Serializable]
    public class StudyChartMediumItem
    {
        public int contentsId;
        public int subContentsId;
        // クリア率(1000で100%)
        public int clearRate;
        // 次の画面 1:中項目 2:小項目
        public int nextView;
    }
}
