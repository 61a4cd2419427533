/*
 * Renders one vocabulary list row from a VocabularyNodeNodeData in one of three layouts chosen by
 * its isStatus: a label strip, a collapsed word row, or an expanded row that also shows the
 * Japanese and pronunciation text. UpdateItemData is the entry point: it resolves the three
 * buttons and wires their listeners on first use, sets the voice and favorite buttons' visibility,
 * then lays the row out through OpenDetail or CloseDetail. The detail button flips each On/Off
 * pair and writes the new status into the held data, while the favorite button passes an add or
 * delete of the word to a SayItBookController found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Project.Common;

namespace Project.Home
{
	public class VocabularyNodeManager : MonoBehaviour, IScrollItem 
	{
	
		/// <summary>
		/// Data from the latest UpdateItemData call; the layout methods and click handlers all read
		/// it, and the handlers are only wired after it has been assigned.
		/// </summary>
		VocabularyNodeNodeData isVocabularyNodeNodeData;
		/// <summary>
		/// Each child lookup below runs transform.Find on a fixed hierarchy path on first access
		/// and caches the result; because Unity's == null is also true for a destroyed object, a
		/// destroyed child is looked up again.
		/// </summary>
		GameObject isLavelObject
		{
			get
			{
				if (lavelObject == null)
				{
					lavelObject = gameObject.transform.Find("BookLabel").gameObject;
				}

				return lavelObject;
			}
		}
		GameObject lavelObject;

		Text isLavelText
		{
			get
			{
				if (lavelText == null)
				{
					lavelText = gameObject.transform.Find("BookLabel/BackGround/TextAlphabet").GetComponent<Text>();
				}

				return lavelText;
			}
		}
		Text lavelText;

		GameObject isSentenceObject
		{
			get
			{
				if (sentenceObject == null)
				{
					sentenceObject = gameObject.transform.Find("VocabularyNode").gameObject;
				}

				return sentenceObject;
			}
		}
		GameObject sentenceObject;

		Text isSentenceEnText
		{
			get
			{
				if (sentenceEnText == null)
				{
					sentenceEnText = gameObject.transform.Find("VocabularyNode/Fitter/NodeArea/txt_Vocabulary").GetComponent<Text>();
				}

				return sentenceEnText;
			}
		}
		Text sentenceEnText;

		Text isSentenceJpText
		{
			get
			{
				if (sentenceJpText == null)
				{
					sentenceJpText = gameObject.transform.Find("VocabularyNode/Fitter/NodeArea/NodeDetail/txt_JP").GetComponent<Text>();
				}

				return sentenceJpText;
			}
		}
		Text sentenceJpText;

		Text isSentenceEnTextSound
		{
			get
			{
				if (sentenceEnTextSound == null)
				{
					sentenceEnTextSound = gameObject.transform.Find("VocabularyNode/Fitter/NodeArea/NodeDetail/txt_EN").GetComponent<Text>();
				}

				return sentenceEnTextSound;
			}
		}
		Text sentenceEnTextSound;

		RectTransform isIconImage
		{
			get
			{
				if (iconImage == null)
				{
					iconImage = gameObject.transform.Find("VocabularyNode/Fitter/img_Icon").GetComponent<RectTransform>();
				}

				return iconImage;
			}
		}
		RectTransform iconImage;

		RectTransform isFitter
		{
			get
			{
				if (fitter == null)
				{
					fitter = gameObject.transform.Find("VocabularyNode/Fitter").GetComponent<RectTransform>();
				}

				return fitter;
			}
		}
		RectTransform fitter;

		RectTransform isRectTransform
		{
			get
			{
				if (isrectTransform == null)
				{
					isrectTransform = gameObject.GetComponent<RectTransform>();
				}

				return isrectTransform;
			}
		}
		RectTransform isrectTransform;

		Button isButton;
		Button isVoiceButton;
		Button isFavoriteButton;


		public void UpdateItemData(object data)
		{
			// Data of any other type is ignored: nothing is updated and the object is not
			// activated; on later calls the null checks below keep each listener from being added
			// twice.
			if (data is VocabularyNodeNodeData)
			{
				isVocabularyNodeNodeData = (VocabularyNodeNodeData)data;

				if (isButton == null)
				{
					isButton = gameObject.transform.Find("VocabularyNode/Fitter/btn_Detail").GetComponent<Button>();
					isButton.onClick.AddListener(DetailButton_OnClick);
				}

				if (isVoiceButton == null)
				{
					isVoiceButton = gameObject.transform.Find("VocabularyNode/Fitter/btn_VoiceText").GetComponent<Button>();
					isVoiceButton.onClick.AddListener(VoiceButton_OnClick);
				}

				if (isFavoriteButton == null)
				{
					isFavoriteButton = gameObject.transform.Find("VocabularyNode/Fitter/btn_Favorite").GetComponent<Button>();
					isFavoriteButton.onClick.AddListener(FavoriteButton_OnClick);
				}


				//ボイスボタン表示
				if(isVocabularyNodeNodeData.isStatus == VocabularyNodeNodeData.Status.NormalOff ||
				   isVocabularyNodeNodeData.isStatus == VocabularyNodeNodeData.Status.NormalOn )
				{
					// The voice button can only appear on Normal rows, and VoiceButtonEnabled also
					// hides it whenever PlayData's voice-text setting is off.
					VoiceButtonEnabled(true);
				}
				else
				{
					VoiceButtonEnabled(false);
				}


				//フェイバリットボタン表示・非表示
				if(isVocabularyNodeNodeData.isStatus == VocabularyNodeNodeData.Status.SayItOff ||
				   isVocabularyNodeNodeData.isStatus == VocabularyNodeNodeData.Status.SayItOn)
				{
					// Favorite is offered only on SayIt rows; the img_btn01 child is shown when
					// the word is already a favorite.
					isFavoriteButton.gameObject.SetActive(true);
					FavoriteButtonEnabled();
				}
				else
				{
					isFavoriteButton.gameObject.SetActive(false);
				}

				switch (isVocabularyNodeNodeData.isStatus)
				{
					case VocabularyNodeNodeData.Status.lavel:
						isLavelObject.SetActive(true);
						isLavelText.text = isVocabularyNodeNodeData.isJp;
						isSentenceObject.SetActive(false);
						// The label strip is a fixed 713 by 30; the Fitter is not resized, since
						// it sits inside the hidden VocabularyNode.
						isRectTransform.sizeDelta = new Vector2(713, 30);
						break;
					case VocabularyNodeNodeData.Status.NormalOff:
					case VocabularyNodeNodeData.Status.SayItOff:
						CloseDetail();
						break;
					case VocabularyNodeNodeData.Status.NormalOn:
					case VocabularyNodeNodeData.Status.SayItOn:
						OpenDetail();
						break;
				}

				gameObject.SetActive(true);
			}
		}


		/// <summary>
		/// The click sound plays for every status, even a label row where nothing else changes.
		/// </summary>
		void DetailButton_OnClick()
		{
			SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
			switch (isVocabularyNodeNodeData.isStatus)
			{
				case VocabularyNodeNodeData.Status.lavel:
					break;
				case VocabularyNodeNodeData.Status.NormalOff:
					OpenDetail();
					// Storing the new status makes the next click take the opposite branch; SayIt
					// rows toggle the same way within their own pair.
					isVocabularyNodeNodeData.isStatus = VocabularyNodeNodeData.Status.NormalOn;
					break;
				case VocabularyNodeNodeData.Status.NormalOn:
					CloseDetail();
					isVocabularyNodeNodeData.isStatus = VocabularyNodeNodeData.Status.NormalOff;
					break;

				case VocabularyNodeNodeData.Status.SayItOff:
					OpenDetail();
					isVocabularyNodeNodeData.isStatus = VocabularyNodeNodeData.Status.SayItOn;
					break;
				case VocabularyNodeNodeData.Status.SayItOn:
					CloseDetail();
					isVocabularyNodeNodeData.isStatus = VocabularyNodeNodeData.Status.SayItOff;
					break;
			}
		}

		void OpenDetail()
		{
			isLavelObject.SetActive(true);
			isSentenceObject.SetActive(true);
			isSentenceEnText.text = isVocabularyNodeNodeData.isEn;
			isSentenceJpText.text = isVocabularyNodeNodeData.isJp;
			isSentenceEnTextSound.text = isVocabularyNodeNodeData.isEnSound;
			isRectTransform.sizeDelta = new Vector2(713, 174);
			// In both layouts the Fitter's y offset is minus half its height, 174 / 2 = 87 here
			// and 96 / 2 = 48 in CloseDetail, so it keeps the same placement relative to the row
			// as the height changes.
			isFitter.anchoredPosition = new Vector2(0, -87);
			isFitter.sizeDelta = new Vector2(713, 174);
			// A y scale of -1 flips the icon vertically for expanded rows; collapsed rows use
			// scale 1.
			isIconImage.localScale = new Vector3(1, -1, 1);
		}


		void CloseDetail()
		{
			isLavelObject.SetActive(false);
			isSentenceObject.SetActive(true);
			isSentenceEnText.text = isVocabularyNodeNodeData.isEn;
			// The detail texts are blanked rather than hidden, so text from an earlier expansion
			// does not remain when the row collapses.
			isSentenceJpText.text = "";
			isSentenceEnTextSound.text = "";
			isRectTransform.sizeDelta = new Vector2(713, 96);
			isFitter.anchoredPosition = new Vector2(0, -48);
			isFitter.sizeDelta = new Vector2(713, 96);
			isIconImage.localScale = new Vector3(1, 1, 1);
		}


		void VoiceButtonEnabled(bool isActive)
		{
			if (PlayData.Instance.isVoiceText == true)
			{
				isVoiceButton.gameObject.SetActive(isActive);
			}
			else
			{
				isVoiceButton.gameObject.SetActive(false);
			}
		}

		void VoiceButton_OnClick()
		{
			if (PlayData.Instance.isVoiceText == true)
			{
				// The setting is checked again at click time; the English word is spoken with the
				// sample voice actor through the AudioSource of the scene's
				// VocabularyBookController, which must exist when the button is pressed.
				StartCoroutine(VoiceText.PlayVoice(PlayData.Instance.GetSampleVoiceActor(), isVocabularyNodeNodeData.isEn, FindObjectOfType<VocabularyBookController>().gameObject.GetComponent<AudioSource>(), null, null));
			}
		}
		
		void FavoriteButton_OnClick()
		{
			SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);

			var sayitBook = GameObject.Find("root_sayit_book_layout_root(Clone)");

			if (sayitBook != null)
			{
				var coroutineGuarded = sayitBook.GetComponent<SayItBookController>().IsCoroutineGuard;

				if(coroutineGuarded == false)
				{
					// The guard is raised before the request starts, so further taps do nothing
					// while it stays true; this method never lowers it.
					sayitBook.GetComponent<SayItBookController>().IsCoroutineGuard = true;

					// isFavoriteの判定のみ 通信結果に依存しない。
					if (isVocabularyNodeNodeData.isFavorite == true)
					{
						// A current favorite is removed and any other word is added, both by isID;
						// the img_btn01 indicator only changes when UpdateItemData next runs
						// FavoriteButtonEnabled.
						StartCoroutine(sayitBook.GetComponent<SayItBookController>().WordDel(isVocabularyNodeNodeData.isID));
					}
					else if (isVocabularyNodeNodeData.isFavorite == false)
					{
						StartCoroutine(sayitBook.GetComponent<SayItBookController>().WordAdd(isVocabularyNodeNodeData.isID));
					}
				}
			}
		}

		void FavoriteButtonEnabled()
		{
			var isFavo = isVocabularyNodeNodeData.isFavorite;

			isFavoriteButton.gameObject.transform.Find("img_btn01").gameObject.SetActive(isFavo);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
    }


}
