/*
 * Holds one max_index value from the reply. Each Parser call overwrites MaxIndex, so with several
 * records the last one wins, and with none it stays 0.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class PrdStockCheckMaxIndexResponse : IResponse
    {
        public PrdStockCheckMaxIndexResponse()
        {
        }

        public int MaxIndex { get; private set; }

        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            MaxIndex = unpacker.GetInt("max_index");
        }
    }
}
