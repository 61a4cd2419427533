/*
 * A classification tab for the redecorating screen. SetUp stores the classification and a
 * callback, and a tap plays the select sound and starts OcClick. OcClick deselects every sibling
 * tab under the same parent, waits one frame, marks this tab selected with its decide animation
 * and passes the classification to the callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// 模様替えの分類(サブタブ)ボタン
    /// </summary>
    public class InteriorSubButtonControl : PrefabObjectBase
    {
        [SerializeField]
        private UguiInfoComponent m_button;

        private InteriorData.Classification m_classification;
        private UnityAction<InteriorData.Classification> m_onSelect;
        private bool m_isSelect = false;

        private void Start()
        {
            // The lambda reads m_classification at tap time, so a later SetUp changes what the tap
            // passes on.
            m_button.GetComponent<LayoutUGUIButton>().onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
                StartCoroutine(OcClick(m_classification));
            });
        }

        /// <summary>
        /// 分類と、選ばれた時の処理を設定する
        /// </summary>
        public void SetUp(InteriorData.Classification classification, UnityAction<InteriorData.Classification> onSelect)
        {
            m_classification = classification;
            m_onSelect = onSelect;
        }

        /// <summary>
        /// この分類を選ぶ。同じ一覧の他のボタンは選択を外す
        /// </summary>
        public IEnumerator OcClick(InteriorData.Classification classification)
        {
            // 他のサブタブの選択を外す
            foreach (Transform sibling in transform.parent)
            {
                // Siblings without this component are skipped.
                InteriorSubButtonControl other = sibling.GetComponent<InteriorSubButtonControl>();
                if (other != null && other != this)
                {
                    other.SetSelect();
                }
            }
            // The deselect animations start one frame before this tab's decide animation and
            // callback.
            yield return null;

            m_isSelect = true;
            m_button.View.StartAnimGoStop("go_bot_decide_k01", "st_bot_decide_k01");
            // Called without a null check, so SetUp must have run before the first tap.
            m_onSelect(classification);
        }

        /// <summary>
        /// 選択を外す
        /// </summary>
        public void SetSelect()
        {
            if (m_isSelect)
            {
                // Only a tab that was selected plays the off animation, so tabs that were already
                // off do not replay it.
                m_button.View.StartAnimGoStop("go_bot_off_k01", "st_bot_off_k01");
            }
            m_isSelect = false;
        }
    }
}
