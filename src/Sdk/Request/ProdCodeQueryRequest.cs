/*
 * Queries function 318015 by product code, prodta_no and version number. ProdCodeQueryResponse
 * keeps the code, name and prodta_no of each returned record.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class ProdCodeQueryRequest : BusinessRequest<ProdCodeQueryResponse>
    {
        /// <summary>
        /// The property is spelled ProdTaNo, unlike ProdtaNo elsewhere, but it is still packed as
        /// prodta_no.
        /// </summary>
        public string ProdTaNo { get; set; }

        public string ProdCode { get; set; }

        public string VersionNo { get; set; }
        public override int FunctionNo { get { return 318015; } }

        protected override void AddParams(IT2Packer packer)
        {
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("prodta_no", (sbyte)'S', ProdTaNo);
            packer.AddField("version_no", (sbyte)'S', VersionNo);
        }
    }
}
