/*
 * Queries function 576874 with affirm date, settle date, prodta_no, product, business flag and
 * action_in. PrdPreClearQueryResponse turns each returned record into a PrdPreClear.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdPreClearQueryRequest : BusinessRequest<PrdPreClearQueryResponse>
    {
        public int AffirmDate { get; set; }

        public int SettleDate { get; set; }

        public string ProdtaNo { get; set; }

        public string ProdCode { get; set; }

        public int BusinessFlag { get; set; }

        /// <summary>
        /// Here ActionIn is set by the caller, unlike the settlement requests, where it is fixed.
        /// </summary>
        public int ActionIn { get; set; }
        public override int FunctionNo { get { return 576874; } }

        protected override void AddParams(IT2Packer packer)
        {
            // This request sends the settle date as settle_date, but the response reads it back
            // from fund_settle_date.
            packer.AddField("affirm_date", (sbyte)'I', AffirmDate);
            packer.AddField("settle_date", (sbyte)'I', SettleDate);
            packer.AddField("prodta_no", (sbyte)'S', ProdtaNo);
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("business_flag", (sbyte)'I', BusinessFlag);
            packer.AddField("action_in", (sbyte)'I', ActionIn);
        }
    }
}
