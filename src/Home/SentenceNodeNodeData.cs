/*
 * Holds one sentence book row, either a heading or a sentence with English and Japanese text, an
 * id and a favourite flag. Its status also selects a normal or Say It row, each closed or open.
 */
namespace Project.Home
{
    /// <summary>
    /// センテンス帳の1行分のデータ(見出しか文)
    /// </summary>
    public class SentenceNodeNodeData
    {
        public enum Status
        {
            // 見出し
            lavel,
            // 通常 閉じ/開き
            NormalOff,
            NormalOn,
            // SayIt 閉じ/開き
            SayItOff,
            SayItOn,
        }

        public Status isStatus = Status.NormalOff;
        public int isID;
        public string isEn = string.Empty;
        public string isJp = string.Empty;
        public bool isFavorite;
    }
}
