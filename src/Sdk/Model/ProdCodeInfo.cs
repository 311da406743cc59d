namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model
{
    /// <summary>
    /// A product code entry returned by the product code query.
    /// </summary>
    public class ProdCodeInfo
    {
        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProdName { get; set; }

        /// <summary>
        /// 产品交易账户
        /// </summary>
        public string ProdTaNo { get; set; }
    }
}
