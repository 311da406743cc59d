namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT
{
    /// <summary>
    /// Step ids compared with StepInfo.BusinFlowId in MainFlowEntry. The string values must match
    /// the ids the workflow sends exactly, or that step gets no flow handler.
    /// </summary>
    public sealed class Constant
    {
        /// <summary>
        /// 交易数据检查
        /// </summary>
        public const string FLOW_OFUND_DATA_CHECK = "OFundDataCheck";
        /// <summary>
        /// 交易数据处理
        /// </summary>
        public const string FLOW_OFUND_DATA_DEAL = "OFundDataDeal";
        /// <summary>
        /// 交易数据导出
        /// </summary>
        public const string FLOW_OFUND_DATA_EXPORT = "OFundDataExport";
        /// <summary>
        /// 资金同步
        /// </summary>
        public const string FLOW_OFCASH_DATA_SYNC = "OFCashDataSync";
        /// <summary>
        /// 份额计算
        /// </summary>
        public const string FLOW_OFCASH_CALC = "OFCashCalc";
        /// <summary>
        /// 份额计算后处理
        /// </summary>
        public const string FLOW_OFCASH_CALC_AFTER = "OFCashCalcAfter";
        /// <summary>
        /// 资金前置解冻
        /// </summary>
        public const string FLOW_OFCASH_FAST_GET = "OFCashFastGet";
    }
}
