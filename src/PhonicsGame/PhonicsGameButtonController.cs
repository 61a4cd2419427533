/*
 * Declares the firework pattern enum with Low, Middle and High, inside a component that has no
 * behaviour of its own.
 */
namespace Project.PhonicsGame
{
    using UnityEngine;

    /// <summary>
    /// フォニックスゲームのボタン制御
    /// </summary>
    public class PhonicsGameButtonController : MonoBehaviour
    {
        /// <summary>
        /// 正解時の花火の打ち上げパターン
        /// </summary>
        public enum FireworksPattern
        {
            Low,
            Middle,
            High,
        }
    }
}
