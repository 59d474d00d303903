/*
 * Grants use only while RechargeCard.json holds an S2T card whose remaining time is above zero.
 */
namespace s2t_expert.business
{
    public class AuthorityUtils
    {
        /// <summary>
        /// 有还有剩余时间的语音转写卡才有权限
        /// </summary>
        public static bool IsHasRight()
        {
            return RechargeCardTool.getRechargeCardByS2T() != null;
        }
    }
}
