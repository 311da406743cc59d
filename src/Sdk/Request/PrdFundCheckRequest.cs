/*
 * Calls real function 341300 with total_action 0 and an optional raw settle_clob payload, and
 * reads the reply as PrdFundCheckResponse.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdFundCheckRequest : SettNodeFuncTransferRequest<PrdFundCheckResponse>
    {
        public byte[] SettleClob { get; set; }

        public override int RealFuncId { get { return 341300; } }

        public override string RealFuncName { get { return "LS_清算对账_资金对账结果查询"; } }

        protected override void AddFuncParams(IT2Packer packer)
        {
            packer.AddField("total_action", (sbyte)'I',0);
            // A null SettleClob leaves the settle_clob field out entirely. A zero-length array is
            // still packed, with length 0.
            if (SettleClob!=null)
            {
                packer.AddField("settle_clob", (sbyte)'R', SettleClob.Length, SettleClob);
            }
        }
    }
}
