/*
 * Sends function 318252 with product code, prodta_no, business flag and fund account, and reads
 * the reply as a NoReturnResponse.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.SettleDomain.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class FundPreUnFrozenRequest : BusinessRequest<NoReturnResponse>
    {
        public string ProdtaNo { get; set; }

        public string ProdCode { get; set; }

        public int BusinessFlag { get; set; }

        public string FundAccount { get; set; }
        public override int FunctionNo { get { return 318252; } }

        /// <summary>
        /// Fields are packed with prod_code first, which is not the order the properties are
        /// declared in.
        /// </summary>
        protected override void AddParams(IT2Packer packer)
        {
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("prodta_no", (sbyte)'S', ProdtaNo);
            // BusinessFlag is an int, so if the caller leaves it unset, its default of 0 is sent.
            packer.AddField("business_flag", (sbyte)'I', BusinessFlag);
            packer.AddField("fund_account", (sbyte)'S', FundAccount);
        }
    }
}
