/*
 * Creates bare UI objects with a RectTransform, optionally adding an Image or a Text, all built on
 * the two-argument CreateUI. Objects are parented without keeping their world pose, and a null
 * parent leaves them at the scene root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// UIオブジェクトの生成
    /// </summary>
    public static class InterfaceUI
    {
        /// <summary>
        /// RectTransformだけのオブジェクトを親の下に生成
        /// </summary>
        public static RectTransform CreateUI(RectTransform parent, string name)
        {
            // Passing typeof(RectTransform) gives the object a RectTransform from the start
            // instead of a plain Transform.
            GameObject obj = new GameObject(name, typeof(RectTransform));
            RectTransform rect = obj.GetComponent<RectTransform>();
            if (parent != null)
            {
                // false keeps local position, rotation and scale as created instead of adjusting
                // them to preserve the world pose.
                rect.SetParent(parent, false);
            }
            return rect;
        }

        /// <summary>
        /// RectTransformだけのオブジェクトを生成して配置
        /// </summary>
        public static RectTransform CreateUI(RectTransform parent, string name, InterfaceRectTransformType type, Vector2 position, Vector2 size)
        {
            RectTransform rect = CreateUI(parent, name);
            // Placement runs after parenting, so anchors and size refer to the new parent.
            InterfaceRectTransform.SetType(rect, type, position, size);
            return rect;
        }

        /// <summary>
        /// 画像を生成（spritePathはResourcesのパス）
        /// </summary>
        public static Image CreateImage(RectTransform parent, string name, string spritePath)
        {
            RectTransform rect = CreateUI(parent, name);
            Image image = rect.gameObject.AddComponent<Image>();
            // Resources.Load returns null when nothing is at the path, leaving the Image without a
            // sprite.
            image.sprite = Resources.Load<Sprite>(spritePath);
            return image;
        }

        /// <summary>
        /// テキストを生成
        /// </summary>
        public static Text CreateText(RectTransform parent, string name, string text = "")
        {
            RectTransform rect = CreateUI(parent, name);
            Text label = rect.gameObject.AddComponent<Text>();
            // With the default argument, the label starts empty.
            label.text = text;
            return label;
        }
    }
}
