/*
 * Holds one vocabulary book row, either a letter heading or a word with English and Japanese text,
 * a sound string, an id and a favourite flag. Its status also chooses a normal or Say It row, each
 * closed or open.
 */
namespace Project.Home
{
    /// <summary>
    /// 単語帳の1行分のデータ(見出しか単語)
    /// </summary>
    public class VocabularyNodeNodeData
    {
        public enum Status
        {
            // 見出し(A～Z)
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
        public string isEnSound = string.Empty;
        public bool isFavorite;
    }
}
