/*
 * Walks one card through RechargeCard.json in the program directory. With no file there is no
 * right. A five-second S2T card grants the right and round-trips its encrypted appId. Charging six
 * seconds then clamps the stored time to zero and removes the right.
 */
using Newtonsoft.Json;
using s2t_expert.business;
using s2t_expert.model;
using s2t_expert.utils;
using System;
using System.IO;
using Xunit;

namespace s2t_expert.Tests
{
    public class PurchaseCheckTests
    {
        [Fact]
        public void RightLastsWhileTheCardHasTime()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RechargeCard.json");
            // Deleting first keeps the result independent of any card file left in the output
            // folder; finally deletes it again.
            File.Delete(file);
            try
            {
                Assert.False(AuthorityUtils.IsHasRight());

                RechargeCard card = new RechargeCard
                {
                    type = "S2T",
                    appId = AESUtil.AesEncrypt("app1", AESUtil.AESPW),
                    secretKey = AESUtil.AesEncrypt("key1", AESUtil.AESPW),
                    remainTime = 5
                };
                File.WriteAllText(file, JsonConvert.SerializeObject(new[] { card }));
                Assert.True(AuthorityUtils.IsHasRight());
                Assert.Equal("app1", AESUtil.AesDecrypt(RechargeCardTool.getRechargeCardByS2T().appId, AESUtil.AESPW));

                RechargeCardTool.FillRechargeCardTime(TimeSpan.FromSeconds(6));
                Assert.False(AuthorityUtils.IsHasRight());
                Assert.Equal(0, JsonConvert.DeserializeObject<RechargeCard[]>(File.ReadAllText(file))[0].remainTime);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
