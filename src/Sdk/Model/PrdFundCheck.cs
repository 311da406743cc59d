namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model
{
    /// <summary>
    /// One fund reconciliation row, comparing the local balance with the remote system balance.
    /// </summary>
    public class PrdFundCheck
    {
        /// <summary>
        /// 登记机构代码
        /// </summary>
        public string ProdtaNo { get; set; }

        /// <summary>
        /// 登记日期
        /// </summary>
        public int InitDate { get; set; }

        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode { get; set; }

        /// <summary>
        /// 业务标志
        /// </summary>
        public int BusinessFlag { get; set; }

        /// <summary>
        /// 资金本地余额
        /// </summary>
        public double BalanceLocal { get; set; }

        /// <summary>
        /// 资金系统余额
        /// </summary>
        public double BalanceRemote { get; set; }

        /// <summary>
        /// 交收日期
        /// </summary>
        public int FundSettleDate { get; set; }

        /// <summary>
        /// 交收单状态
        /// </summary>
        public char CreditType { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
