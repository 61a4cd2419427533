/*
 * Reward cell that shows a reward's thumbnail and count, choosing which count field to show by
 * reward item type.
 */
using UnityEngine;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    /// 報酬アイテム
    /// </summary>
    public class RewardItem : PrefabObjectBase
    {
        [SerializeField]
        private ImageEx m_rewardIcon;
        [SerializeField]
        private LayoutUGUINumber m_rewardNum;
        /// <summary>
        /// 報酬セット
        /// </summary>
        /// <param name="reward"></param>
        public void SetReward(Reward reward)
        {
            m_rewardIcon.sprite = DataManager.Instance.GetThumbnail(reward.itemType, reward.itemId, reward.pointType);
            // Type 1 shows pointNum, types 2 and 3 show itemNum, and any other type leaves the
            // displayed number unchanged.
            switch (reward.itemType)
            {
                case 1:
                    m_rewardNum.SetNumber(reward.pointNum);
                    break;
                case 2:
                case 3:
                    m_rewardNum.SetNumber(reward.itemNum);
                    break;
            }
        }
    }
}
