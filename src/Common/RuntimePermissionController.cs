/*
 * Permission-check component whose HasPermission returns true for every argument without querying
 * the platform.
 */
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// 実行時の権限（マイク・カメラ）の確認
    /// </summary>
    public class RuntimePermissionController : MonoBehaviour
    {
        /// <summary>
        /// 権限があるか（この端末では権限の確認は要らない）
        /// </summary>
        public bool HasPermission(string permission)
        {
            return true;
        }
    }
}
