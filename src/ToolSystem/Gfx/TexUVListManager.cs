/*
 * Copies the given textures into a private list. Textures exposes that list itself, so callers can
 * edit it without affecting the source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// テクスチャ一覧
    /// </summary>
    public class TexUVListManager
    {
        private readonly List<Texture2D> m_textures;

        public TexUVListManager(IEnumerable<Texture2D> textures)
        {
            // The List constructor enumerates and copies the source. A null source throws
            // ArgumentNullException.
            m_textures = new List<Texture2D>(textures);
        }

        public IList<Texture2D> Textures
        {
            get { return m_textures; }
        }
    }
}
