/*
 * Holds a serialized texture list. Each CreateUvManager call returns a new TexUVListManager over
 * its own copy of that list, so changes made through a manager do not reach the pack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウトが使うテクスチャ一式
    /// </summary>
    public class TexUVFilePack : MonoBehaviour
    {
        [SerializeField]
        private List<Texture2D> m_textures = new List<Texture2D>();

        /// <summary>
        /// テクスチャ一覧の管理を生成
        /// </summary>
        public TexUVListManager CreateUvManager()
        {
            return new TexUVListManager(m_textures);
        }
    }
}
