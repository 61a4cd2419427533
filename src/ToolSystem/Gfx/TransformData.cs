/*
 * Stores a view's base position and offset on each axis. Setting X, Y, MoveX or MoveY immediately
 * writes base plus offset to the owning ViewBase's RectTransform, on that axis only. CenterX and
 * CenterY are only stored.
 */
using UnityEngine;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// ビューの位置情報
    /// 表示位置は X + MoveX, Y + MoveY（RectTransform.anchoredPosition と同じ座標系）。
    /// CenterX/CenterY は拡大・回転の中心で、位置は動かさない。
    /// </summary>
    public class TransformData
    {
        private readonly ViewBase m_view;
        private float m_x;
        private float m_y;
        private float m_moveX;
        private float m_moveY;

        public TransformData(ViewBase view)
        {
            m_view = view;
        }

        /// <summary>
        /// Sets the base without writing back, so ViewBase can seed it from the current
        /// anchoredPosition. The offsets stay 0.
        /// </summary>
        internal void Load(Vector2 position)
        {
            m_x = position.x;
            m_y = position.y;
        }

        public float X
        {
            get { return m_x; }
            // Example: setting X to 100 and then MoveX to 20 puts anchoredPosition.x at 120, and y
            // is untouched.
            set { m_x = value; m_view.ApplyPositionX(); }
        }

        public float Y
        {
            get { return m_y; }
            set { m_y = value; m_view.ApplyPositionY(); }
        }

        public float MoveX
        {
            get { return m_moveX; }
            set { m_moveX = value; m_view.ApplyPositionX(); }
        }

        public float MoveY
        {
            get { return m_moveY; }
            set { m_moveY = value; m_view.ApplyPositionY(); }
        }

        public float CenterX { get; set; }

        public float CenterY { get; set; }
    }
}
