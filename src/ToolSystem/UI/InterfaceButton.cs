/*
 * Builds a button object with an Image, a Button and a black, centered child Text named "Text"
 * that fills it. The object has no parent yet.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// ボタンの生成（画像とButton、子に"Text"のラベル）
    /// 親は呼び出し側で設定する。
    /// </summary>
    public static class InterfaceButton
    {
        public static RectTransform Make(string name, InterfaceRectTransformType direction, Vector2 position, Vector2 size, string buttonText)
        {
            // A null parent leaves the object at the scene root. Anchors, position and size are
            // set now.
            RectTransform rect = InterfaceUI.CreateUI(null, name, direction, position, size);
            rect.gameObject.AddComponent<Image>();
            rect.gameObject.AddComponent<Button>();

            Text text = InterfaceUI.CreateText(rect, "Text", buttonText);
            // Free with zero position and size stretches the label exactly over the button.
            InterfaceRectTransform.SetType(text.rectTransform, InterfaceRectTransformType.Free, Vector2.zero, Vector2.zero);
            text.alignment = TextAnchor.MiddleCenter;
            text.color = Color.black;
            return rect;
        }
    }
}
