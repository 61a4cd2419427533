/*
 * Declares an enum of the letters A to Z whose underlying values follow alphabet order, so a
 * letter's value is its offset from A.
 */
namespace Project.Home
{
    /// <summary>
    /// 単語帳のデータ定義
    /// </summary>
    public class VocabularyData
    {
        /// <summary>
        /// 頭文字(0がA、25がZ)
        /// </summary>
        public enum AlphabetData
        {
            A, B, C, D, E, F, G, H, I, J, K, L, M,
            N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        }
    }
}
