namespace ToolSystem.Math
{
    /// <summary>
    /// 補間
    /// </summary>
    public static class Tween
    {
        /// <summary>
        /// イージング関数（進み具合0～1を補間率0～1にする）
        /// </summary>
        public delegate float EasingFunc(float t);

        /// <summary>
        /// 線形
        /// </summary>
        public static float LINEAR(float t)
        {
            return t;
        }

        /// <summary>
        /// fromからtoへの補間値
        /// </summary>
        public static float Evaluate(EasingFunc easing, float from, float to, float t)
        {
            return from + (to - from) * easing(t);
        }
    }
}
