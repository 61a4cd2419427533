/*
 * Shows a tab overlay and a black filter only while its button is held down. Update polls the
 * button's IsPress each frame and, when the pressed state changes, switches the tab animation
 * between "00" and "non" and toggles the filter. SetView turns the whole control on or off; when
 * off, it hides everything and Update stops reacting.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    ///  決定ボタン制御クラス
    /// </summary>
    public class PushOpenLayoutController : PrefabObjectBase
    {
        [SerializeField]
        LayoutUGUIButton m_button = null;

        [SerializeField]
        UguiInfoComponent butonData = null;

        [SerializeField]
        Text tabLabel = null;

        [SerializeField]
        UguiInfoComponent tabData = null;

        [SerializeField]
        GameObject blackFilter = null;

        bool isView = true;
        /// <summary>
        /// The last pressed state that was applied. Comparing against it restarts the animations
        /// only when the state changes, not on every frame.
        /// </summary>
        bool tabView = false;

        /// <summary>
        /// Start
        /// </summary>
        void Start()
        {
            tabData.View.StartAnimGoStop("non");
            blackFilter.SetActive(false);
        }

        private void Update()
        {
            if(isView)
            {
                if(tabView != m_button.IsPress)
                {
                    tabView = m_button.IsPress;

                    if(tabView)
                    {
                        tabData.View.StartAnimGoStop("00");
                        blackFilter.SetActive(true);
                    }
                    else
                    {
                        tabData.View.StartAnimGoStop("non");
                        blackFilter.SetActive(false);
                    }
                }
            }
        }

        public void SetView(bool view)
        {
            Debug.Log("SetView:" + view.ToString());

            isView = view;

            if(view)
            {
                butonData.View.StartAnimGoStop("00");
            }
            else
            {
                // Because tabView is reset here, a button still held after SetView(true) counts as
                // a change, and the tab reopens on the next Update.
                tabView = false;
                butonData.View.StartAnimGoStop("non");
                tabData.View.StartAnimGoStop("non");
                blackFilter.SetActive(false);
            }
        }

        public void SetRole(string intext)
        {
            tabLabel.text = intext;
        }
    }
}
