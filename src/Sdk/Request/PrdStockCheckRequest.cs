/*
 * Calls real function 341305 with total_action 0 and an optional settle_clob payload.
 * PrdStockCheckResponse turns each returned record into a PrdStockCheck.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdStockCheckRequest : SettNodeFuncTransferRequest<PrdStockCheckResponse>
    {
        public byte[] SettleClob { get; set; }

        public override int RealFuncId { get { return 341305; } }

        public override string RealFuncName { get { return "LS_清算对账_份额对账结果查询"; } }

        protected override void AddFuncParams(IT2Packer packer)
        {
            packer.AddField("total_action", (sbyte)'I', 0);
            // A null SettleClob leaves settle_clob out. Otherwise it is packed as type 'R', with
            // its byte length ahead of the bytes.
            if (SettleClob != null)
            {
                packer.AddField("settle_clob", (sbyte)'R', SettleClob.Length, SettleClob);
            }
        }
    }
}
