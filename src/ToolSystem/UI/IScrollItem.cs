namespace Project.Common
{
    /// <summary>
    /// 再利用スクロールに並ぶ要素（ScrollBinderBaseと同じオブジェクトに置く）
    /// </summary>
    public interface IScrollItem
    {
        /// <summary>
        /// データ更新
        /// </summary>
        void UpdateItemData(object data);

        /// <summary>
        /// 非表示
        /// </summary>
        void Hide();
    }
}
