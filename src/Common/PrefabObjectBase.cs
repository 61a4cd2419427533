/*
 * Base component for uGUI prefabs built with LayoutUGUIRuntime. On Awake it starts a coroutine
 * that initializes the runtime from the single attached UV file pack and pastes its textures. It
 * then formats every child Text and finally calls the OptionSetting hook for subclasses. The
 * visibility checks enable or disable each direct child's view depending on whether this
 * RectTransform is visible from a given scroll rect, so views of off-screen items are switched
 * off.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;


namespace Project.Common
{ 
    /// <summary>
    /// プレハブを作成する際の基底クラス。以下とする
    /// ・ToolSystem.Gfx.LayoutUGUIRuntimeを使用する
    /// ・使用するUVファイルは1つのみであること
    /// ・LayoutUGUIRuntimeは生成されたPrefabオブジェクトのルートに配置する。
    /// </summary>
    public class PrefabObjectBase : MonoBehaviour
    {
        /// <summary>
        /// textに設定する行間隔
        /// </summary>
        private const float TEXT_LINE_SPACING = .70f;

        /// <summary>
        /// アタッチしているUVファイル
        /// </summary>
        [SerializeField]
        public TexUVFilePack m_texUVFilePack;
        /// <summary>
        /// LayoutUIRuntime
        /// </summary>
        LayoutUGUIRuntime m_runTime;
        /// <summary>
        /// インスタンス化したか
        /// </summary>
        [HideInInspector]
        public bool isReady;
        /// <summary>
        /// Set to false in Awake and updated by FirstVisibleCheck and VisibleCheck; VisibleCheck
        /// compares against it to detect a change.
        /// </summary>
        [HideInInspector]
        public bool isInViewRect { get; set; }


        #region 継承時に使用可能な関数

        /// <summary>
        /// 初期化
        /// </summary>
        public void Awake()
        {
            isInViewRect = false;
            // StartCoroutine runs Initialize synchronously up to its first yield, so m_runTime is
            // assigned before Awake returns.
            StartCoroutine(Initialize());
        }

        IEnumerator Initialize()
        {
            // 初期化待ち
            m_runTime = GetComponent<LayoutUGUIRuntime>();
            LayoutUGUIRuntime.TextureSet[] pTexturSets;
            // Only one UV manager is built, matching the single-UV-file rule; m_texUVFilePack must
            // be assigned in the Inspector.
            TexUVListManager[] p = new TexUVListManager[] { m_texUVFilePack.CreateUvManager() };
            m_runTime.Initialize(p);

            // Waits at most one frame: if the runtime is not ready yet, the coroutine resumes next
            // frame and continues without checking again.
            if (!m_runTime.IsReady)
            {
                yield return null;
            }
            pTexturSets = m_runTime.CollectUseTextureSet(new TexUVFilePack[] { m_texUVFilePack });
            m_runTime.PasteTexture(pTexturSets);

            m_runTime.IsUpdate = true;

            // テキストについて、行間を設定
            foreach (Text text in gameObject.GetComponentsInChildren<Text>(true))
            {
                // 横方向は折り返す
                text.horizontalOverflow = HorizontalWrapMode.Wrap;
                // Every Text, inactive ones included, gets wrapping and 0.70 line spacing before
                // any Outline is considered.
                text.lineSpacing = TEXT_LINE_SPACING;

                // *ここから変更しない*
                if (text.gameObject.GetComponent<Outline>() == null)
                {
                    // Only Texts whose name contains txt_B and that have no Outline yet get one.
                    // It uses the text's own color and is offset half a unit right and down;
                    // existing Outlines are left untouched.
                    if (text.name.Contains("txt_B"))
                    {
                        // 影を入れる
                        Outline outline = text.gameObject.AddComponent<Outline>();
                        outline.effectColor = text.color;

                        outline.effectDistance = new Vector2(0.5f, -0.5f);
                    }
                }
            }

            // Subclass setup runs last, after textures are pasted and texts formatted.
            OptionSetting();
        }

        /// <summary>
        /// 各クラスで使用できる拡張
        /// </summary>
        public virtual void OptionSetting() { }

        /// <summary>
        /// ルートオブジェクトの取得
        /// </summary>
        public AbsoluteLayout GetRoot() { return m_runTime.Layout.Root; }


        /// <summary>
        /// 初回表示判定
        /// </summary>
        /// <param name="rect">判定範囲,アタッチするのはScrollView.content</param>
        public virtual void FirstVisibleCheck(Rect rect)
        {
            // 今回表示領域内にいるか
            isInViewRect = GetComponent<RectTransform>().IsVisibleFrom(rect);

            // 管理対象のUGUIInfoComponentが起動しているか
            for (int i = 0; i < transform.childCount; ++i)
            {
                // Every direct child must carry a UguiInfoComponent; children whose View is null
                // are skipped.
                ViewBase _view_base = transform.GetChild(i).gameObject.GetComponent<UguiInfoComponent>().View;
                if (_view_base != (ViewBase)null)
                {
                    _view_base.enabled = isInViewRect;
                }
            }
        }

        /// <summary>
        /// 表示判定時
        /// </summary>
        /// <param name="rect">判定範囲,アタッチするのはScrollView.content</param>
        public virtual void VisibleCheck(Rect rect)
        {
            // The previous state is kept so children are touched only when visibility flips,
            // whereas FirstVisibleCheck always applies it.
            bool last_in_view_rect = isInViewRect;
            // 今回表示領域内にいるか
            isInViewRect = GetComponent<RectTransform>().IsVisibleFrom(rect);

            // 判定が変わった場合のみ
            if (isInViewRect != last_in_view_rect)
            {
                // 管理対象のUGUIInfoComponentが起動しているか
                for (int i = 0; i < transform.childCount; ++i)
                {
                    ViewBase _view_base = transform.GetChild(i).gameObject.GetComponent<UguiInfoComponent>().View;
                    if (_view_base != (ViewBase)null)
                    {
                       _view_base.enabled = isInViewRect;
                    }
                }
            }
        }

        #endregion
    }
}
