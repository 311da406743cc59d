/*
 * Gathers the indexno of each reply record into Indices, one int per Parser call.
 */
using System.Collections.Generic;
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class PrdStockCheckIndexResponse : IResponse
    {
        public PrdStockCheckIndexResponse()
        {
            Indices= new List<int>();
        }

        /// <summary>
        /// Starts empty in the constructor and keeps values in arrival order, duplicates included.
        /// </summary>
        public List<int> Indices { get; private set; }

        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            Indices.Add(unpacker.GetInt("indexno"));
        }
    }
}
