/*
 * Calls real function 341305 with total_action 2 and nothing else. PrdStockCheckMaxIndexResponse
 * keeps the returned max_index.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdStockCheckMaxIndexRequest : SettNodeFuncTransferRequest<PrdStockCheckMaxIndexResponse>
    {

        public override int RealFuncId { get { return 341305; } }

        public override string RealFuncName { get { return "LS_清算对账_份额对账结果查询"; } }

        protected override void AddFuncParams(IT2Packer packer)
        {
            // No filter or index fields are packed, unlike the total_action 1 request.
            packer.AddField("total_action", (sbyte)'I', 2);
        }
    }
}
