/*
 * Acts as an entry step before the Home scene. On a Chromebook it goes straight to Home.
 * Otherwise, when voice text is on and not yet initialized, it fades out, frees memory, loads the
 * voice database behind the fade and fades back in before loading Home.
 */
using Project.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ToolSystem;

namespace Project.StudyHome
{

	public class SubStudyHome : MonoBehaviour
	{
		IEnumerator Start()
		{
			// Waits one frame before any checks or scene change.
			yield return null;
			if (PlayData.IsChromeBook())
			{
				SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
				yield break;
			}
			if (PlayData.Instance.isVoiceText)
			{
				if (!VoiceText.VoiccTextInitStartText)
				{
					FadeManager.FadeOut();
					while (FadeManager.IsFade())
					{
						yield return null;
					}
					Resources.UnloadUnusedAssets();
					System.GC.Collect();
					yield return null;

					VoiceText.VoiceFileList.Clear();
					if (VoiceText.LoadVoiceDB())
					{
						VoiceText.VoiccTextInitStartTextStatus = true;
					}
					else
					{
						VoiceText.ErrorMessage = "音声DBのロードに失敗しました。";
					}
					// Marked done whether or not the load succeeded, so a failed load is not
					// retried; the error message records the failure.
					VoiceText.VoiccTextInitStartText = true;

					FadeManager.FadeIn();
					while (FadeManager.IsFade())
					{
						yield return null;
					}
				}
			}
			SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
		}
	}
}
