/*
 * Turns each record of the reply into a PrdPreClear and appends it to PrdPreClearList, one per
 * Parser call, in arrival order.
 */
using System.Collections.Generic;
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class PrdPreClearQueryResponse : IResponse
    {
        public PrdPreClearQueryResponse()
        {
            PrdPreClearList = new List<PrdPreClear>();
        }

        /// <summary>
        /// Never null: it is set in the constructor and never replaced.
        /// </summary>
        public List<PrdPreClear> PrdPreClearList { get; private set; }

        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            // The two date reads pass 0 as an extra argument to GetInt, unlike the other reads.
            // SettleDate comes from fund_settle_date, not settle_date.
            var prdPreClear = new PrdPreClear
            {
                AffirmDate = unpacker.GetInt("affirm_date", 0),
                SettleDate = unpacker.GetInt("fund_settle_date", 0),
                ProdtaNo = unpacker.GetStr("prodta_no"),
                ProdCode = unpacker.GetStr("prod_code"),
                BusinessFlag = unpacker.GetInt("business_flag"),
                SumBalance = unpacker.GetDouble("sum_balance"),
                Remark = unpacker.GetStr("remark")
            };
            PrdPreClearList.Add(prdPreClear);
        }
    }
}
