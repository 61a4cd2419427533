/*
 * Drives one A–Z letter cell of the word popup. Start wires the button and finds the
 * WordPopupController, and UpdateLoad then waits until both the layout runtime is ready and
 * SetupInfo has given the cell its letter index before playing that index's animation on every
 * view of the table. Clicking selects this letter in the popup and starts its centering, and the
 * popup in turn calls ChangeButtonState to mark which cell is selected.
 */
using Project.Common;
using System.Collections;
using ToolSystem.Gfx;
using UnityEngine;

namespace Project.Home
{
    /// <summary>
    /// 単語帳A～Zのコントローラー
    /// </summary>
    public class WordCellController : PrefabObjectBase
    {
        [SerializeField] private LayoutUGUIButton m_mojiButton;
        [SerializeField] private UguiInfoComponent m_mojiTable;

        private WordPopupController wordPopupController;

        /// <summary>
        /// Stays -1 until SetupInfo; UpdateLoad never reads it earlier because it waits on
        /// isStandby.
        /// </summary>
        private int m_alphabetData = -1;

        private bool isStandby = false;
        void Start ()
        {
            m_mojiButton.onClick.AddListener(MojiButton_OnClick);

            wordPopupController = GameObject.FindObjectOfType<WordPopupController>();

            StartCoroutine(UpdateLoad());
        }

        private IEnumerator UpdateLoad()
        {
            var runtime = GetComponent<LayoutUGUIRuntime>();

            while (!runtime.IsReady)
            {
                yield return null;
            }

            while (!isStandby)
            {
                yield return null;
            }

            var ui = m_mojiTable.View as AbsoluteLayout;
            var number = m_alphabetData;

            for(int i = 0; i < ui.viewCount; i++)
            {
                // The index is formatted with two digits, so letter 3 plays the animation named
                // "03".
                ui[i].StartAnimGoStop(number.ToString("00"));
            }

            yield return null;
        }

        private void MojiButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);

            Debug.Log("文字ボタン押下:" + m_alphabetData.ToString());
            wordPopupController.SetCurrentAlphabet(m_alphabetData);
            StartCoroutine(wordPopupController.PosCorrection());
        }

        public void SetupInfo(int alphabetData)
        {
            m_alphabetData = alphabetData;
            isStandby = true;
        }

        public void ChangeButtonState(bool isValid)
        {
            if(isValid)
            {
                this.m_mojiButton.SetValid(true);
                this.m_mojiTable.View.StartAnimGoStop("st_bot_off_k01");


            }else if(!isValid)
            {
                this.m_mojiButton.SetValid(false,true);
                this.m_mojiTable.View.StartAnimGoStop("st_bot_on_k01");
      
            }
        }       
    }
}
