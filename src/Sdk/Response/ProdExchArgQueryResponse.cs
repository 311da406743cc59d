/*
 * Turns each reply record into a ProdExchArgInfo and appends it to ProdExchArgInfos, one per
 * Parser call, in arrival order.
 */
using System.Collections.Generic;
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class ProdExchArgQueryResponse : IResponse
    {
        public ProdExchArgQueryResponse()
        {
            ProdExchArgInfos = new List<ProdExchArgInfo>();
        }

        public List<ProdExchArgInfo> ProdExchArgInfos { get; private set; }
        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            var prodExchArg = new ProdExchArgInfo();

            prodExchArg.ProdtaNo = unpacker.GetStr("prodta_no");
            // The name comes from ta_name, not from a prodta-prefixed field.
            prodExchArg.ProdtaName = unpacker.GetStr("ta_name");
            // This is the only read here that passes a second argument, a space character, to the
            // unpacker.
            prodExchArg.SettlefileType= unpacker.GetChar("settlefile_type", ' ');
            
            ProdExchArgInfos.Add(prodExchArg);
        }
    }
}
