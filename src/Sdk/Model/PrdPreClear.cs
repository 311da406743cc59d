namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model
{
    /// <summary>
    /// One pre-clearing row; dates are ints and may be 0 when the server omits them.
    /// </summary>
    public class PrdPreClear
    {
        /// <summary>
        /// 确认日期
        /// </summary>
        public int AffirmDate { get; set; }

        /// <summary>
        /// 交收日期
        /// </summary>
        public int SettleDate { get; set; }

        /// <summary>
        /// 产品交易账户
        /// </summary>
        public string ProdtaNo { get; set; }

        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode { get; set; }

        /// <summary>
        /// 业务标志
        /// </summary>
        public int BusinessFlag { get; set; }

        /// <summary>
        /// 总交收金额
        /// </summary>
        public double SumBalance { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
