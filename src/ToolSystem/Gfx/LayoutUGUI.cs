/*
 * Holds the root AbsoluteLayout it is given at construction. Root returns that same object, and
 * nothing in this class changes it.
 */
namespace ToolSystem.Gfx
{
    /// <summary>
    /// 実行時レイアウト（ルートのレイアウトから配下のビューを辿る）
    /// </summary>
    public class LayoutUGUI
    {
        private readonly AbsoluteLayout m_root;

        public LayoutUGUI(AbsoluteLayout root)
        {
            m_root = root;
        }

        /// <summary>
        /// ルートレイアウト
        /// </summary>
        public AbsoluteLayout Root
        {
            get { return m_root; }
        }
    }
}
