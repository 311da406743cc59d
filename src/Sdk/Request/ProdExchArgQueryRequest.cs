/*
 * Queries function 318001 by TA number, version and action_in. ProdExchArgQueryResponse turns each
 * record into a ProdExchArgInfo.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class ProdExchArgQueryRequest : BusinessRequest<ProdExchArgQueryResponse>
    {
        public string VersionNo { get; set; }

        /// <summary>
        /// TaNo is sent under the field name prodta_no, the same field other requests fill from a
        /// ProdtaNo property.
        /// </summary>
        public string TaNo { get; set; }

        public int ActionIn { get; set; }
        public override int FunctionNo { get { return 318001; } }

        protected override void AddParams(IT2Packer packer)
        {
            packer.AddField("prodta_no", (sbyte)'S', TaNo);
            packer.AddField("version_no", (sbyte)'S', VersionNo);
            packer.AddField("action_in", (sbyte)'I', ActionIn);
        }
    }
}
