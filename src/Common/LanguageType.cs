namespace Project.Common
{
    /// <summary>
    /// 表示言語
    /// </summary>
    public enum LanguageType
    {
        Japanese,
        English,
    }
}
