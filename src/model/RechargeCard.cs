namespace s2t_expert.model
{
    /// <summary>
    /// 充值卡：appId、secretKey 用 AESUtil.AESPW 加密，remainTime 为剩余秒数
    /// </summary>
    public class RechargeCard
    {
        public string type { get; set; }
        public string appId { get; set; }
        public string secretKey { get; set; }
        public double remainTime { get; set; }
    }
}
