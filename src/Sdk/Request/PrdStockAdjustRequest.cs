/*
 * Sends real function 341306 through SettNodeFuncTransferRequest for one position, identified by
 * fund account, prodta_no, trans account and product code, and reads no data back. Each of the
 * four has a same-named property on PrdStockCheck, so a reconciliation row can supply them.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.SettleDomain.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request
{
    public class PrdStockAdjustRequest : SettNodeFuncTransferRequest<NoReturnResponse>
    {
        public string FundAccount { get; set; }

        public string ProdtaNo { get; set; }

        public string  ProdCode { get; set; }

        public string TransAccount { get; set; }
        public override int RealFuncId { get { return 341306; } }

        public override string RealFuncName { get { return "LS_清算对账_份额调账"; } }

        protected override void AddFuncParams(IT2Packer packer)
        {
            // trans_account is packed before prod_code, which differs from the property order.
            packer.AddField("fund_account", (sbyte)'S', FundAccount);
            packer.AddField("prodta_no", (sbyte)'S', ProdtaNo);
            packer.AddField("trans_account", (sbyte)'S', TransAccount);
            packer.AddField("prod_code", (sbyte)'S', ProdCode);
        }
    }
}
