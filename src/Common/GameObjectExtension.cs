/*
 * Extension methods that reparent a GameObject under either another GameObject or a Transform, by
 * forwarding to Transform.SetParent.
 */
using UnityEngine;

namespace Project
{
    /// <summary>
    /// GameObjectの拡張
    /// </summary>
    public static class GameObjectExtension
    {
        /// <summary>
        /// 親を設定する
        /// </summary>
        public static void SetParent(this GameObject self, GameObject parent, bool worldPositionStays)
        {
            // A null GameObject parent becomes a null Transform, which moves the object to the
            // scene root.
            self.transform.SetParent(parent != null ? parent.transform : null, worldPositionStays);
        }

        /// <summary>
        /// 親を設定する
        /// </summary>
        public static void SetParent(this GameObject self, Transform parent, bool worldPositionStays)
        {
            self.transform.SetParent(parent, worldPositionStays);
        }
    }
}
