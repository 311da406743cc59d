/*
 * Fetches settlement rows from function 576870 with action_in fixed at 0. It uses the same filters
 * as SettlementQueryRecordCountRequest, plus a page number and page size. SettlementQueryResponse
 * turns each returned record into a SettlementInfo.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class SettlementQueryRequest : BusinessRequest<SettlementQueryResponse>
    {
        public int ActionIn { get { return 0; } }

        public string ProdTaNo { get; set; }

        public string ProdCode { get; set; }

        public string EnBusinessFlag { get; set; }

        public string FundAccount { get; set; }

        public int BeginDate { get; set; }

        public int EndDate { get; set; }

        /// <summary>
        /// PageNo and PageSize both default to 0 and are packed without any check here.
        /// </summary>
        public int PageNo { get; set; }

        public int PageSize { get; set; }
        public override int FunctionNo { get { return 576870; } }

        protected override void AddParams(IT2Packer packer)
        {
            packer.AddField("action_in", (sbyte)'I', ActionIn);
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("prodta_no", (sbyte)'S', ProdTaNo);
            // EnBusinessFlag is sent as a string field, whereas the single business_flag in other
            // requests is an int.
            packer.AddField("en_business_flag", (sbyte)'S', EnBusinessFlag);
            packer.AddField("fund_account", (sbyte)'S', FundAccount);
            packer.AddField("begin_date", (sbyte)'I', BeginDate);
            packer.AddField("end_date", (sbyte)'I', EndDate);
            packer.AddField("page_no", (sbyte)'I', PageNo);
            packer.AddField("page_size", (sbyte)'I', PageSize);
        }
    }
}
