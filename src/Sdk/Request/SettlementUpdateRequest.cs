/*
 * Sends function 576871 with product, prodta_no, business flag, init date and settle date, and
 * reads no data back. The first four have same-named properties on SettlementInfo, so a row from
 * SettlementQueryResponse can supply them.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.SettleDomain.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class SettlementUpdateRequest : BusinessRequest<NoReturnResponse>
    {
        public string ProdtaNo { get; set; }

        public string ProdCode { get; set; }

        public int BusinessFlag { get; set; }

        public int InitDate { get; set; }

        public int SettleDate { get; set; }

        public override int FunctionNo { get { return 576871; } }

        protected override void AddParams(IT2Packer packer)
        {
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
            packer.AddField("prodta_no", (sbyte)'S', ProdtaNo);
            packer.AddField("business_flag", (sbyte)'I', BusinessFlag);
            packer.AddField("init_date", (sbyte)'I', InitDate);
            // SettleDate has no same-named property on SettlementInfo, which carries
            // FundSettleDate and OrigFundSettleDate instead; if left unset, it is sent as 0.
            packer.AddField("settle_date", (sbyte)'I', SettleDate);
        }
    }
}
