/*
 * Asks function 576870 for a record count, with action_in fixed at 1. It filters by product,
 * prodta_no, business flags, fund account and a begin and end date.
 * SettlementQueryRecordCountResponse reads the total from row_count. SettlementQueryRequest calls
 * the same function with the same filters, but with action_in 0 plus paging.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class SettlementQueryRecordCountRequest : BusinessRequest<SettlementQueryRecordCountResponse>
    {
        /// <summary>
        /// Read-only, so callers cannot change it. Apart from the paging fields, this value is the
        /// only packed difference from SettlementQueryRequest.
        /// </summary>
        public int ActionIn { get { return 1; } }

        public string ProdTaNo { get; set; }

        public string ProdCode { get; set; }

        public string EnBusinessFlag { get; set; }

        public string FundAccount { get; set; }

        public int BeginDate { get; set; }

        public int EndDate { get; set; }

        public override int FunctionNo { get { return 576870; } }

        protected override void AddParams(IT2Packer packer)
        {
            packer.AddField("action_in", (sbyte)'I', ActionIn);
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("prodta_no", (sbyte)'S', ProdTaNo);
            packer.AddField("en_business_flag", (sbyte)'S', EnBusinessFlag);
            packer.AddField("fund_account", (sbyte)'S', FundAccount);
            packer.AddField("begin_date", (sbyte)'I', BeginDate);
            packer.AddField("end_date", (sbyte)'I', EndDate);
        }
    }
}
