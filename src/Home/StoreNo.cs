namespace Project.Common
{
    /// <summary>
    /// 店舗番号(1から)
    /// </summary>
    public enum StoreNo
    {
        StoreO = 1,
    }
}
