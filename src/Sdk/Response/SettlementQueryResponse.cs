/*
 * Turns each settlement record into a SettlementInfo and appends it to SettlementInfos, one row
 * per Parser call, in arrival order. The list is created in the constructor and never replaced.
 */
using System.Collections.Generic;
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class SettlementQueryResponse : IResponse
    {
        public SettlementQueryResponse()
        {
            SettlementInfos = new List<SettlementInfo>();
        }

        public List<SettlementInfo> SettlementInfos { get; private set; }

        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            // RowCount here is a per-row value read from row_count, separate from the total that
            // the count request returns. Both settle dates are read, from fund_settle_date and
            // orig_fund_settle_date.
            var stllementInfo = new SettlementInfo
            {
                ProdtaNo = unpacker.GetStr("prodta_no"),
                ProdCode = unpacker.GetStr("prod_code"),
                ProdName = unpacker.GetStr("prod_name"),
                InitDate = unpacker.GetInt("init_date"),
                BusinessFlag = unpacker.GetInt("business_flag"),
                RowCount = unpacker.GetInt("row_count"),
                ClearBalance = unpacker.GetDouble("clear_balance"),
                FundSettleDate = unpacker.GetInt("fund_settle_date"),
                OrigFundSettleDate = unpacker.GetInt("orig_fund_settle_date"),
                Remark = unpacker.GetStr("remark")
            };
            // The row is added only after every field has been read, so a read that throws adds
            // nothing.
            SettlementInfos.Add(stllementInfo);
        }
    }
}
