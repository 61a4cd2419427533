/*
 * Sits on a layout prefab root and binds textures to its RawImage children by view ID. Layout
 * lazily builds a LayoutUGUI from the root's UguiInfoComponent and adds that component if it is
 * missing. CollectUseTextureSet gathers the IDs of all RawImages and keeps each pack texture whose
 * name matches one. PasteTexture then gives each RawImage the first set carrying its ID.
 * Initialize only sets IsReady.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウトの実行環境（プレハブのルートに置く）
    /// Initializeでテクスチャ情報を受け取ると準備完了になり、
    /// CollectUseTextureSet/PasteTextureでレイアウトの画像にテクスチャを貼る。
    /// </summary>
    public class LayoutUGUIRuntime : MonoBehaviour
    {
        /// <summary>
        /// 貼り付けるテクスチャ（名前は貼り先ビューのID）
        /// </summary>
        public class TextureSet
        {
            public string Name;
            public Texture2D Texture;

            public TextureSet(string name, Texture2D texture)
            {
                Name = name;
                Texture = texture;
            }
        }

        [System.NonSerialized]
        private LayoutUGUI m_layout;
        [System.NonSerialized]
        private bool m_isReady;

        /// <summary>
        /// レイアウト
        /// </summary>
        public LayoutUGUI Layout
        {
            get
            {
                // The cached layout is rebuilt when it is missing or when its root belongs to a
                // different GameObject.
                if (m_layout == null || m_layout.Root.gameObject != gameObject)
                {
                    UguiInfoComponent info = GetComponent<UguiInfoComponent>();
                    if (info == null)
                    {
                        info = gameObject.AddComponent<UguiInfoComponent>();
                    }
                    // The as-cast yields null when the view is not an AbsoluteLayout, for example
                    // a plain ViewBase from UguiInfoImageComponent. Root is then null.
                    m_layout = new LayoutUGUI(info.View as AbsoluteLayout);
                }
                return m_layout;
            }
        }

        /// <summary>
        /// 初期化が済んだか
        /// </summary>
        public bool IsReady
        {
            get { return m_isReady; }
        }

        /// <summary>
        /// テクスチャ貼り付け後の更新を行うか
        /// </summary>
        public bool IsUpdate { get; set; }

        /// <summary>
        /// 初期化（レイアウトは生成済みのオブジェクトなので、UV一覧を受け取った時点で準備完了）
        /// </summary>
        public void Initialize(TexUVListManager[] uvManagers)
        {
            // Only marks the runtime as ready; uvManagers is not read.
            m_isReady = true;
        }

        /// <summary>
        /// このレイアウトで使うテクスチャを集める
        /// </summary>
        public TextureSet[] CollectUseTextureSet(TexUVFilePack[] filePacks)
        {
            // The HashSet keeps each ID once. Inactive children are included because of the true
            // argument.
            HashSet<string> ids = new HashSet<string>();
            foreach (RawImage image in GetComponentsInChildren<RawImage>(true))
            {
                ids.Add(ViewId(image.gameObject));
            }

            List<TextureSet> sets = new List<TextureSet>();
            foreach (TexUVFilePack pack in filePacks)
            {
                // Each pack builds a new TexUVListManager on every call. A texture name found in
                // several packs yields several sets, and PasteTexture uses the first one.
                foreach (Texture2D texture in pack.CreateUvManager().Textures)
                {
                    // Null entries are skipped. The match compares the texture's name to a view ID
                    // exactly.
                    if (texture != null && ids.Contains(texture.name))
                    {
                        sets.Add(new TextureSet(texture.name, texture));
                    }
                }
            }
            return sets.ToArray();
        }

        /// <summary>
        /// テクスチャを同じIDの画像に貼る
        /// </summary>
        public void PasteTexture(TextureSet[] textureSets)
        {
            foreach (RawImage image in GetComponentsInChildren<RawImage>(true))
            {
                string id = ViewId(image.gameObject);
                foreach (TextureSet set in textureSets)
                {
                    // Each RawImage takes the first set whose Name equals its ID. Images with no
                    // match keep their current texture.
                    if (set.Name == id)
                    {
                        image.texture = set.Texture;
                        break;
                    }
                }
            }
        }

        private static string ViewId(GameObject obj)
        {
            UguiInfoComponent info = obj.GetComponent<UguiInfoComponent>();
            // Objects without a UguiInfoComponent use their raw name. Suffixes such as "(Clone)"
            // are then kept, whereas ViewBase.ID strips them.
            return info != null ? info.View.ID : obj.name;
        }
    }
}

namespace ToolSystem.Scene
{
}
