using System.Collections.Generic;
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    /// <summary>
    /// Fund reconciliation rows, one appended per Parser call; an empty reply gives an empty list.
    /// </summary>
    public class PrdFundCheckResponse : IResponse
    {
        public PrdFundCheckResponse()
        {
            PrdFundChecks = new List<PrdFundCheck>();
        }

        public List<PrdFundCheck> PrdFundChecks { get; private set; }

        public void Parser(object info)
        {
           
        }

        public void Parser(IT2UnPacker unpacker)
        {
            var prdFundcheck = new PrdFundCheck
            {
                ProdtaNo = unpacker.GetStr("prodta_no"),
                InitDate = unpacker.GetInt("init_date"),
                ProdCode = unpacker.GetStr("prod_code"),
                BusinessFlag = unpacker.GetInt("busine_flag"),
                BalanceLocal = unpacker.GetDouble("balance_local"),
                BalanceRemote = unpacker.GetDouble("balance_remote"),
                FundSettleDate = unpacker.GetInt("fund_settle_date"),
                CreditType = unpacker.GetChar("credit_type"),
                Remark = unpacker.GetStr("remark")
            };
            PrdFundChecks.Add(prdFundcheck);
        }
    }
}
