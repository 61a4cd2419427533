/*
 * Renders one row of a scrolling sentence list, refreshed through IScrollItem.UpdateItemData
 * whenever it is given new data. A row is either a label header or a sentence node. The node
 * switches between a collapsed form (English only, 96 high) and an expanded form (English plus
 * Japanese, flipped icon, 152 high). Child objects are found by path on first use and cached in
 * fields behind lazy properties. Both buttons are wired the first time sentence data arrives. The
 * detail button flips the status stored in the row's data, and the favorite button hands adding or
 * removing to the SayIt book controller found in the scene.
 */
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// @class  文章ノードコントローラ
    /// @brief  文章ノードを制御する
    /// </summary>
    public class SentenceNodeManager : MonoBehaviour,IScrollItem
    {
        // 文章ノードデータ
        private SentenceNodeNodeData isSentenceNodeNodeData;

        // ボタン用半端タグ（上）
        private GameObject lavelObject = null;
        /// <summary>
        /// Cached Text of the label; it stays null until isLavelText first looks it up.
        /// </summary>
        private Text lavelText = null;
        // ボタン用半端タグ（下）
        private GameObject isLavelObject
        {
            get
            {
                // Transform.Find searches by path below this row and returns null when the child
                // is missing, so the prefab must contain every path used by these properties.
                if (lavelObject == null)
                {
                    lavelObject = base.gameObject.transform.Find("BookLabel").gameObject;
                }
                return lavelObject;
            }
        }
        private Text isLavelText
        {
            get
            {
                if (lavelText == null)
                {
                    // The lookup runs only on first access; later reads return the cached
                    // component.
                    lavelText = base.gameObject.transform.Find("BookLabel/BackGround/TextAlphabet").GetComponent<Text>();
                }
                return lavelText;
            }
        }

        // 文章ノード本体（上）
        private GameObject sentenceObject = null;
        /// <summary>
        /// Backing caches for the sentence-node properties below, each filled on its first access.
        /// </summary>
        private Text sentenceEnText = null;
        private Text sentenceJpText = null;
        private RectTransform iconImage = null;
        private RectTransform fitter = null;

        // 文章ノード本体（下）
        private GameObject isSentenceObject
        {
            get
            {
                if (sentenceObject == null)
                {
                    sentenceObject = base.gameObject.transform.Find("SentenceNode").gameObject;
                }
                return sentenceObject;
            }
        }
        private Text isSentenceEnText
        {
            get
            {
                if (sentenceEnText == null)
                {
                    sentenceEnText = base.gameObject.transform.Find("SentenceNode/Fitter/NodeArea/txt_EN").GetComponent<Text>();
                }
                return sentenceEnText;
            }
        }
        private Text isSentenceJpText
        {
            get
            {
                if (sentenceJpText == null)
                {
                    sentenceJpText = base.gameObject.transform.Find("SentenceNode/Fitter/NodeArea/NodeDetail/txt_JP").GetComponent<Text>();
                }
                return sentenceJpText;
            }
        }
        private RectTransform isIconImage
        {
            get
            {
                if (iconImage == null)
                {
                    iconImage = base.gameObject.transform.Find("SentenceNode/Fitter/img_Icon").GetComponent<RectTransform>();
                }
                return iconImage;
            }
        }      
        private RectTransform isFitter
        {
            get
            {
                if (fitter == null)
                {
                    // The Fitter child is resized and repositioned together with the row on every
                    // expand and collapse.
                    fitter = base.gameObject.transform.Find("SentenceNode/Fitter").GetComponent<RectTransform>();
                }
                return fitter;
            }
        }

        // スクロールアイテムの高さ調整
        private RectTransform isrectTransform = null;
        private RectTransform isRectTransform
        {
            get
            {
                if (isrectTransform == null)
                {
                    // The row's own RectTransform, whose sizeDelta sets the row height for each
                    // state: 30 for a label, 96 collapsed, 152 expanded.
                    isrectTransform = base.gameObject.GetComponent<RectTransform>();
                }
                return isrectTransform;
            }
        }

        // ボタン（詳細）
        private Button isButton = null;
        /// <summary>
        /// Both buttons stay null until sentence data first arrives. The null checks below keep
        /// listeners from being added again when the row receives new data.
        /// </summary>
        private Button isFavoriteButton = null;

        /// <summary>
        /// @brief 文章ノードのデータを更新する。
        /// </summary>
        /// <param name="data"> 文章ノードデータ </param>
        public void UpdateItemData(object data)
        {
            // Data of any other type is ignored entirely, leaving the row's content and active
            // state unchanged.
            if (data is SentenceNodeNodeData)
            {
                // 文章ノードデータを格納
                isSentenceNodeNodeData = (SentenceNodeNodeData)data;

                if (isButton == null)
                {
                    // 詳細ボタンイベントの設定
                    isButton = base.gameObject.transform.Find("SentenceNode/Fitter/btn_Detail").GetComponent<Button>();
                    isButton.onClick.AddListener(DetailButton_OnClick);
                }
                if (isFavoriteButton == null)
                {
                    // お気に入りボタンイベントの設定
                    isFavoriteButton = base.gameObject.transform.Find("SentenceNode/Fitter/btn_Favorite").GetComponent<Button>();
                    isFavoriteButton.onClick.AddListener(FavoriteButton_OnClick);
                }

                // お気に入りボタンを画面に表示するか（EN,JPのみ）
                //前回のデータが残っているのでFaViorite表示非表示を行う
                if (isSentenceNodeNodeData.isStatus == SentenceNodeNodeData.Status.SayItOff || isSentenceNodeNodeData.isStatus == SentenceNodeNodeData.Status.SayItOn)
                {
                    // Because the row is refreshed with new data, the button is set active or
                    // inactive explicitly every time, so a SayIt row's favorite button does not
                    // remain visible on a later non-SayIt row.
                    isFavoriteButton.gameObject.SetActive(true);
                    FavoriteButtonEnabled();
                }
                else
                {
                    isFavoriteButton.gameObject.SetActive(false);
                }

                switch (isSentenceNodeNodeData.isStatus)
                {
                    // 半端データの場合
                    case SentenceNodeNodeData.Status.lavel:
                        // 半端タグをON、ノードをOFF
                        isLavelObject.SetActive(true);
                        // A label row shows the isJp text and hides the sentence node.
                        isLavelText.text = isSentenceNodeNodeData.isJp;
                        isSentenceObject.SetActive(false);
                        // ノードの高さを調整
                        isRectTransform.sizeDelta = new Vector2(713.0f, 30.0f);
                        break;

                    // 文章データで半端データの初期化
                    // NormalOff SayItOff
                    case SentenceNodeNodeData.Status.NormalOff:
                    // Both Off statuses are drawn collapsed and both On statuses expanded, so the
                    // drawn form follows the stored status.
                    case SentenceNodeNodeData.Status.SayItOff:
                        // 詳細を非表示にする
                        CloseDetail();
                        break;

                    // 文章データで半端データのON
                    // NormalOn SayItOn
                    case SentenceNodeNodeData.Status.NormalOn:
                    case SentenceNodeNodeData.Status.SayItOn:
                        // 詳細を表示にする
                        OpenDetail();
                        break;
                }
                // Activating the row last undoes any earlier Hide once the new content is in
                // place.
                base.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// @brief 矢印ボタンのクリック処理
        /// </summary>
        private void DetailButton_OnClick()
        {
            // サウンド再生
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);

            // Label rows ignore the click. Every other status switches between its On and Off
            // forms within the same Normal or SayIt family; for example, NormalOff becomes
            // NormalOn and the row expands.
            switch (isSentenceNodeNodeData.isStatus)
            {
                case SentenceNodeNodeData.Status.lavel:
                    // 何もしない
                    break;

                case SentenceNodeNodeData.Status.NormalOff:
                    // 覚えるにして詳細を表示する。
                    OpenDetail();
                    isSentenceNodeNodeData.isStatus = SentenceNodeNodeData.Status.NormalOn;
                    break;

                case SentenceNodeNodeData.Status.NormalOn:
                    // 覚えるにして詳細を表示しない。
                    CloseDetail();
                    isSentenceNodeNodeData.isStatus = SentenceNodeNodeData.Status.NormalOff;
                    break;

                case SentenceNodeNodeData.Status.SayItOff:
                    // 言えるにして詳細を表示する。
                    OpenDetail();
                    isSentenceNodeNodeData.isStatus = SentenceNodeNodeData.Status.SayItOn;
                    break;

                case SentenceNodeNodeData.Status.SayItOn:
                    // 言えるにして詳細を表示しない。
                    CloseDetail();
                    isSentenceNodeNodeData.isStatus = SentenceNodeNodeData.Status.SayItOff;
                    break;
            }
        }

        /// <summary>
        /// @brief 文章詳細表示処理
        /// </summary>
        private void OpenDetail()
        {
            // 半端タグをOFF、ノードをON
            isLavelObject.SetActive(false);
            // The label is hidden and the node shown here too, because the row may previously have
            // displayed a label.
            isSentenceObject.SetActive(true);
            // 英語、日本語を表示する。
            isSentenceEnText.text = isSentenceNodeNodeData.isEn;
            isSentenceJpText.text = isSentenceNodeNodeData.isJp;
            // 画像を縦にひっくり返す
            isIconImage.localScale = new Vector3(1.0f, -1.0f, 1.0f);
            // ノードのサイズを調整
            isRectTransform.sizeDelta = new Vector2(713.0f, 152.0f);
            isFitter.sizeDelta = new Vector2(713.0f, 152.0f);
            // The fitter is moved down by half its height: 152 / 2 = 76 here, and 96 / 2 = 48 in
            // CloseDetail.
            isFitter.anchoredPosition = new Vector2(0.0f, -76.0f);
        }

        /// <summary>
        /// @brief 文章詳細非表示処理
        /// </summary>
        private void CloseDetail()
        {
            // 半端タグをOFF、ノードをON
            isLavelObject.SetActive(false);
            isSentenceObject.SetActive(true);
            // 英語を表示し、日本語を消す。
            isSentenceEnText.text = isSentenceNodeNodeData.isEn;
            // The Japanese text is emptied rather than hidden, so the collapsed node shows English
            // only.
            isSentenceJpText.text = "";
            // 画像の向きを元に戻す
            isIconImage.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // ノードのサイズを調整
            isRectTransform.sizeDelta = new Vector2(713.0f, 96.0f);
            isFitter.sizeDelta = new Vector2(713.0f, 96.0f);
            isFitter.anchoredPosition = new Vector2(0.0f, -48.0f);
        }

        /// <summary>
		/// @brief お気に入りボタンの押下
		/// </summary>
		private void FavoriteButton_OnClick()
        {
            // サウンド再生
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            // The SayIt book is found by the name of its instantiated clone. If it is absent or
            // its guard is already set, the click only plays the sound.
            var sayit = GameObject.Find("root_sayit_book_layout_root(Clone)");
            if ((sayit != null) && !sayit.GetComponent<SayItBookController>().IsCoroutineGuard)
            {
                // The guard is raised before the request coroutine starts, so repeated taps are
                // ignored while it is set; this code never lowers it again.
                sayit.GetComponent<SayItBookController>().IsCoroutineGuard = true;
                if (isSentenceNodeNodeData.isFavorite) //! < お気に入り解除に
                {
                    // The coroutine runs on this row's MonoBehaviour, so Unity stops it if this
                    // row is deactivated, for example through Hide.
                    StartCoroutine(sayit.GetComponent<SayItBookController>().SentenceDel(isSentenceNodeNodeData.isID));
                }
                else if (!isSentenceNodeNodeData.isFavorite)
                {
                    StartCoroutine(sayit.GetComponent<SayItBookController>().SentenceAdd(isSentenceNodeNodeData.isID));
                }
            }
        }

        /// <summary>
        /// @brief お気に入り状態の表示切替
        /// </summary>
        private void FavoriteButtonEnabled()
        {
            // お気に入り済みの画像を表示するか
            bool isActive = isSentenceNodeNodeData.isFavorite;
            Transform sFavorite = isFavoriteButton.gameObject.transform.Find("img_btn01");
            // The img_btn01 child is shown only when the sentence is a favorite.
            sFavorite.gameObject.SetActive(isActive);
        }

        public void Hide()
        {
            // UpdateItemData reactivates the row once it receives sentence data.
            gameObject.SetActive(false);
        }
    }
}
