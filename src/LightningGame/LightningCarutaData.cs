/*
 * Handles one card button: init wires up the Button on this GameObject and the Text on its child
 * named "Text", then styles that text through Font_Ctr. Each click goes to TapEvent, which reports
 * isCount to the context controller.
 */
using System;
using UnityEngine;

namespace Project.LightningGame
{
    [Serializable]
    public class LightningCarutaData : MonoBehaviour
    {
        //オブジェクト格納用
        public UnityEngine.UI.Button isButton;
        public UnityEngine.UI.Text isText;

        public bool isEnable;
        public int isId;
        public bool isCorrect = false;

        public LightningGameButtonController context;
        public int isCount;
        /// <summary>
        /// This must run before any tap, because the click listener and isText are set only here;
        /// context must be assigned elsewhere. Each call adds another click listener.
        /// </summary>
        public void init()
        {
            isButton = this.gameObject.GetComponent<UnityEngine.UI.Button>();
            isText = this.gameObject.transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
            isButton.onClick.AddListener(this.TapEvent);
            SetFontStatus();
        }
        #region SetFontParam
        private void SetFontStatus()
        {
            Common.Font_Ctr.Instance.SetFontParam(this.isText, Common.Font_Ctr.FNSC_LIGHTNING_GAME, Common.Font_Ctr.LOC_TOUCH_TEXT, Common.Font_Ctr.FontType.AUTO);
        }
        #endregion

        #region ボタンタップイベント
        /// <summary>
        /// ボタンタップイベント
        /// </summary>
        //ボタンタップ
        public void TapEvent()
        {
            // Taps are ignored while isEnable is false. The controller identifies the card by
            // isCount, not by isId.
            if ( this.isEnable ) {
                Debug.Log( "TapEvent " + this.isCount.ToString() );
                context.carutaTap( this.isCount );
            }
        }
        #endregion
    }
}
