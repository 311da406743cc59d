/*
 * Sends real function 576719 through SettNodeFuncTransferRequest with two dates, prodta_no,
 * product, business flag and a delay count, and reads no data back. Its first five fields have
 * same-named properties on PrdPreClear, so a row from PrdPreClearQueryResponse can supply them.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.SettleDomain.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdPreClearDealRequest : SettNodeFuncTransferRequest<NoReturnResponse>
    {
        public int AffirmDate { get; set; }

        public int SettleDate { get; set; }

        public string ProdtaNo { get; set; }

        public string ProdCode { get; set; }

        public int BusinessFlag { get; set; }

        /// <summary>
        /// DelayCount is the only value with no counterpart on PrdPreClear; if left unset, it goes
        /// out as 0.
        /// </summary>
        public int DelayCount { get; set; }
        public override int RealFuncId { get { return 576719; } }

        public override string RealFuncName { get { return "LS_示例开基外挂_资金延迟交收处理"; } }

        protected override void AddFuncParams(IT2Packer packer)
        {
            packer.AddField("affirm_date", (sbyte)'I', AffirmDate);
            packer.AddField("settle_date", (sbyte)'I', SettleDate);
            packer.AddField("prodta_no", (sbyte)'S', ProdtaNo);
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("business_flag", (sbyte)'I', BusinessFlag);
            packer.AddField("delay_count", (sbyte)'I', DelayCount);
        }
    }
}
