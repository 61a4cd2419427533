/*
 * Transition that covers the screen with a full-stretch image of one color. FirstAnimation fades
 * the image's alpha from 0 to 1 over duration seconds, and AfterAnimation fades it back to 0 and
 * then destroys the canvas. The color field carries the current alpha between the two coroutines,
 * so the fade-out starts from the opaque state the fade-in left.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Project.Common
{
	public class SceneTransitionColorFade : SceneTransition
	{
		private float duration;
		private Color color;

		private Image mChildImage;

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="duration"></param>
		/// <param name="color"></param>
		/// <returns></returns>
		public static SceneTransitionColorFade Create(float duration, Color color)
		{
			GameObject root = baseCreate();
			root.name = "ColorFade";
			SceneTransitionColorFade instance = root.AddComponent<SceneTransitionColorFade>();
			instance.duration = duration;
			instance.color = color;

			instance.init();

			return instance;
		}

		/// <summary>
		/// 遷移生成時の演出
		/// </summary>
		public override void FirstAnimation()
		{
			IsRunning = true;

			var imageObj = new GameObject("ColoFadeImage");
			imageObj.transform.SetParent(getCanvas().transform, false);
			mChildImage = imageObj.AddComponent<Image>();

			RectTransform rect = imageObj.GetComponent<RectTransform>();
			rect.localScale = new Vector3(1f, 1f, 1f);
			rect.pivot = new Vector2(0.5f, 0.5f);
			// Anchors of 0 and 1 with a zero size delta stretch the image to fill the canvas.
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.anchoredPosition = Vector2.zero;
			rect.sizeDelta = Vector2.zero;
			rect.localPosition = new Vector3(0f, 0f, 0f);
			color.a = 0;

			mChildImage.sprite = Resources.Load<Sprite>("Texture/000_Common/img_color");
			mChildImage.color = color;

			StartCoroutine(FirstAnimationCoroutine());
		}

		private IEnumerator FirstAnimationCoroutine()
		{
			float elapsedTime = 0;

			while(color.a < 1.0f)
			{
				yield return null;

				// Lerp clamps its fraction, so alpha reaches 1 once elapsedTime reaches duration.
				// For example, at 0.2 s and 60 fps alpha rises by about 0.083 per frame, which
				// takes about 13 frames.
				color.a = Mathf.Lerp(0f, 1f, elapsedTime / duration);

				mChildImage.color = color;

				elapsedTime += Time.deltaTime;
			}

			color.a = 1;
			mChildImage.color = color;
			IsRunning = false;
		}

		public override void AfterAnimation()
		{
			StartCoroutine(AfterAnimationCoroutine());
		}

		private IEnumerator AfterAnimationCoroutine()
		{
			IsRunning = true;

			float elapsedTime = 0;

			while(color.a > 0)
			{
				yield return null;

				// Mirrors the fade-in, so the alpha falls to 0 after the same duration.
				color.a = Mathf.Lerp(1f, 0f, elapsedTime / duration);

				mChildImage.color = color;

				elapsedTime += Time.deltaTime;
			}

			// One extra frame passes before IsRunning is cleared and the canvas is destroyed.
			yield return null;

			IsRunning = false;	
			Destroy();
		}
	}
}
