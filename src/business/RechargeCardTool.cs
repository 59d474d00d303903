/*
 * Stores recharge cards as one JSON array beside the executable, reread on every call and
 * rewritten whole after a deduction. The active card is the first non-null entry of type S2T with
 * remainTime above zero. Both the access check and the time charge use it, so one card is drained
 * to zero before the next qualifying card in file order takes over.
 */
using Newtonsoft.Json;
using s2t_expert.model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace s2t_expert.business
{
    /// <summary>
    /// 充值卡：程序目录下 RechargeCard.json 里的 RechargeCard 数组
    /// </summary>
    public class RechargeCardTool
    {
        private static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RechargeCard.json");

        private static List<RechargeCard> getRechargeCards()
        {
            if (!File.Exists(filePath))
            {
                return new List<RechargeCard>();
            }
            // A file containing just null gives an empty list instead of null.
            return JsonConvert.DeserializeObject<List<RechargeCard>>(File.ReadAllText(filePath)) ?? new List<RechargeCard>();
        }

        private static RechargeCard findRechargeCardByS2T(List<RechargeCard> cards)
        {
            return cards.FirstOrDefault(c => c != null && "S2T".Equals(c.type) && c.remainTime > 0);
        }

        /// <summary>
        /// 第一张还有剩余时间的语音转写卡，没有则返回 null
        /// </summary>
        public static RechargeCard getRechargeCardByS2T()
        {
            return findRechargeCardByS2T(getRechargeCards());
        }

        /// <summary>
        /// 从语音转写卡的剩余时间里扣除用掉的时间并保存
        /// </summary>
        public static void FillRechargeCardTime(TimeSpan usedTime)
        {
            List<RechargeCard> cards = getRechargeCards();
            RechargeCard card = findRechargeCardByS2T(cards);
            if (card == null)
            {
                return;
            }
            // Example: 5 seconds left and 6 used stores 0, not -1, and that card is then no longer
            // active.
            card.remainTime = Math.Max(0, card.remainTime - usedTime.TotalSeconds);
            File.WriteAllText(filePath, JsonConvert.SerializeObject(cards, Formatting.Indented));
        }
    }
}
