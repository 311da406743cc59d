/*
 * Turns each unpacked row of a fund check query into a PrdFundCheck and appends it to
 * PrdFundChecks, the list CommandManager returns for that query.
 */
using System.Collections.Generic;
using PELVORIO.Wpf.Core.Sdk;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using TORREBEX.Communication;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class PrdFundCheckResponse : IResponse
    {
        public PrdFundCheckResponse()
        {
            this.PrdFundChecks = new List<PrdFundCheck>();
        }

        /// <summary>
        /// 请求结果集
        /// </summary>
        public List<PrdFundCheck> PrdFundChecks
        {
            get;
            private set;
        }

        /// <summary>
        /// No-op; only the unpacker overload fills the list.
        /// </summary>
        public void Parser(object info)
        {
        }

        /// <summary>
        /// 解析请求结果 分包
        /// </summary>
        public void Parser(IT2UnPacker unpacker)
        {
            // Fields are read by column name. Both balances are read as doubles, the dates and
            // business flag as ints, and credit_type as a single char.
            PrdFundCheck temp = new PrdFundCheck()
            {
                ProdtaNo = unpacker.GetStr("prodta_no"),
                InitDate = unpacker.GetInt("init_date"),
                BusinessFlag = unpacker.GetInt("business_flag"),
                BalanceLocal = unpacker.GetDouble("balance_local"),
                ProdCode = unpacker.GetStr("prod_code"),
                BalanceRemote = unpacker.GetDouble("balance_remote"),
                FundSettleDate = unpacker.GetInt("fund_settle_date"),
                CreditType = unpacker.GetChar("credit_type"),
                Remark = unpacker.GetStr("remark"),
            };

            this.PrdFundChecks.Add(temp);
        }
    }
}
