/*
 * Calls real function 341300 through SettNodeFuncTransferRequest with total_action 1. It filters
 * by prodta_no, product code and allow flag, and bounds the result by a begin and an end index.
 * The reply is read as PrdFundCheckIndexResponse.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdFundCheckIndexRequest : SettNodeFuncTransferRequest<PrdFundCheckIndexResponse>
    {
        public string ProdtaNo { get; set; }

        public string ProdCode { get; set; }

        public string EnAllowFlag { get; set; }

        public int BeginIndex { get; set; }

        public int EndIndex { get; set; }

        public override int RealFuncId { get { return 341300; } }

        public override string RealFuncName { get { return "LS_清算对账_资金对账结果查询"; } }

        protected override void AddFuncParams(IT2Packer packer)
        {
            packer.AddField("prodta_no", (sbyte)'S', ProdtaNo);
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("en_allow_flag", (sbyte)'S', EnAllowFlag);
            // total_action is fixed at 1 here, while the sibling requests to 341300 send 2 and 0.
            // This packed value is what tells the three calls apart.
            packer.AddField("total_action", (sbyte)'I', 1);
            packer.AddField("begin_index", (sbyte)'I', BeginIndex);
            packer.AddField("end_index", (sbyte)'I', EndIndex);
        }
    }
}
