/*
 * Issues function 318010 with no parameters of its own; PrdNodeRuleQueryResponse turns each
 * returned record into a PrdNodeRule.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdNodeRuleQueryRequest : BusinessRequest<PrdNodeRuleQueryResponse>
    {
        public override int FunctionNo
        {
            get { return 318010; }
        }

        /// <summary>
        /// This class packs no fields, so nothing set by a caller changes the request.
        /// </summary>
        protected override void AddParams(IT2Packer packer)
        {
            
        }
    }
}
