/*
 * Calls real function 341305 with total_action 1. It filters by prodta_no, product, allow flag and
 * status, and limits the range by a begin and an end index. PrdStockCheckIndexResponse collects
 * one indexno per returned record.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdStockCheckIndexRequest : SettNodeFuncTransferRequest<PrdStockCheckIndexResponse>
    {
        public string ProdtaNo { get; set; }

        public string ProdCode { get; set; }

        public string EnAllowFlag { get; set; }

        public string EnDivCreditType { get; set; }

        public int BeginIndex { get; set; }

        public int EndIndex { get; set; }

        public override int RealFuncId { get { return 341305; } }

        public override string RealFuncName { get { return "LS_清算对账_份额对账结果查询"; } }

        protected override void AddFuncParams(IT2Packer packer)
        {
            packer.AddField("prodta_no", (sbyte)'S', ProdtaNo);
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("en_allow_flag", (sbyte)'S', EnAllowFlag);
            // EnDivCreditType is packed under the field name en_status, not under a name matching
            // the property.
            packer.AddField("en_status", (sbyte)'S', EnDivCreditType);
            // total_action 1 separates this call from the requests to the same function that send
            // 2 and 0.
            packer.AddField("total_action", (sbyte)'I', 1);
            packer.AddField("begin_index", (sbyte)'I', BeginIndex);
            packer.AddField("end_index", (sbyte)'I', EndIndex);
        }
    }
}
