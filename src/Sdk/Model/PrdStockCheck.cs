namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model
{
    /// <summary>
    /// One share reconciliation row; CurrentAmount is the local share balance and BourseAmount the
    /// system share balance.
    /// </summary>
    public class PrdStockCheck
    {
        /// <summary>
        /// 资金帐号
        /// </summary>
        public string FundAccount { get; set; }

        /// <summary>
        /// 产品账户
        /// </summary>
        public string ProdAccount { get; set; }

        /// <summary>
        /// 登记机构代码
        /// </summary>
        public string ProdtaNo { get; set; }

        /// <summary>
        /// 产品账户类别
        /// </summary>
        public string ProdTypeAss { get; set; }

        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode { get; set; }

        /// <summary>
        /// 产品本地份额余额
        /// </summary>
        public double CurrentAmount { get; set; }

        /// <summary>
        /// 产品系统份额余额
        /// </summary>
        public double BourseAmount { get; set; }

        /// <summary>
        /// 账户明细来源标志
        /// </summary>
        public char SourceType { get; set; }

        /// <summary>
        /// 账户明细调整标志
        /// </summary>
        public char AdjustFlag { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 产品账户类型
        /// </summary>
        public int ProdfileType { get; set; }

        /// <summary>
        /// 交易账号
        /// </summary>
        public string TransAccount { get; set; }

        /// <summary>
        /// 本地分红方式
        /// </summary>
        public char DividendWay { get; set; }

        /// <summary>
        /// 代销分红方式
        /// </summary>
        public char DividendWayRemote { get; set; }

        /// <summary>
        /// 冻结份额
        /// </summary>
        public double CorrectAmount { get; set; }

        /// <summary>
        /// 份额状态
        /// </summary>
        public char CreditType { get; set; }

        /// <summary>
        /// 分红份额状态
        /// </summary>
        public char DivCreditType { get; set; }

        /// <summary>
        /// TA类型
        /// </summary>
        public char TaType { get; set; }
    }
}
