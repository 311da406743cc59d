/*
 * Keeps the row_count of the count reply. Each Parser call overwrites RecordCount, which stays 0
 * if no call runs.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class SettlementQueryRecordCountResponse : IResponse
    {
        public SettlementQueryRecordCountResponse()
        {
        }

        public int RecordCount { get; private set; }

        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            RecordCount = unpacker.GetInt("row_count");
        }
    }
}
