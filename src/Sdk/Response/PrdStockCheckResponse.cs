/*
 * Builds the list of share-check rows. Each Parser call reads one record's fields into a new
 * PrdStockCheck and appends it, so PrdStockChecks holds the rows in arrival order. The list is
 * created in the constructor and never replaced, so it is empty rather than null when nothing is
 * parsed.
 */
using System.Collections.Generic;
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class PrdStockCheckResponse : IResponse
    {
        public PrdStockCheckResponse()
        {
            PrdStockChecks = new List<PrdStockCheck>();
        }

        public List<PrdStockCheck> PrdStockChecks { get; private set; }

        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            // Text fields use GetStr, flags GetChar and amounts GetDouble. The source flag comes
            // from sourcetype, which has no underscore, unlike the other field names.
            // CurrentAmount and BourseAmount are read from separate fields and are not compared
            // here.
            var prdStockcheck = new PrdStockCheck
            {
                ProdtaNo = unpacker.GetStr("prodta_no"),
                FundAccount = unpacker.GetStr("fund_account"),
                ProdAccount = unpacker.GetStr("prod_account"),
                ProdTypeAss = unpacker.GetStr("prod_type_ass"),
                ProdCode = unpacker.GetStr("prod_code"),
                CurrentAmount = unpacker.GetDouble("current_amount"),
                BourseAmount = unpacker.GetDouble("bourse_amount"),
                SourceType = unpacker.GetChar("sourcetype"),
                AdjustFlag = unpacker.GetChar("adjust_flag"),
                ProdfileType = unpacker.GetInt("prodfile_type"),
                TransAccount = unpacker.GetStr("trans_account"),
                DividendWay = unpacker.GetChar("dividend_way"),
                DividendWayRemote = unpacker.GetChar("dividend_way_remote"),
                CorrectAmount = unpacker.GetDouble("correct_amount"),
                CreditType = unpacker.GetChar("credit_type"),
                DivCreditType = unpacker.GetChar("div_credit_type"),
                TaType = unpacker.GetChar("ta_type")
            };
            // The row is added only after every field has been read, so a read that throws leaves
            // no half-filled row in the list.
            PrdStockChecks.Add(prdStockcheck);
        }
    }
}
