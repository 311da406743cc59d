/*
 * Reads product code, name and prodta_no from each reply record into a ProdCodeInfo and appends it
 * to ProdCodeInfos, one per Parser call.
 */
using System.Collections.Generic;
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class ProdCodeQueryResponse : IResponse
    {
        public ProdCodeQueryResponse()
        {
            ProdCodeInfos = new List<ProdCodeInfo>();
        }

        /// <summary>
        /// Exposed as IList, unlike the List properties of the sibling responses, though it holds a
        /// List created in the constructor.
        /// </summary>
        public IList<ProdCodeInfo> ProdCodeInfos { get; private set; }

        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            var prodCodeInfo = new ProdCodeInfo
            {
                ProdCode = unpacker.GetStr("prod_code"),
                ProdName = unpacker.GetStr("prod_name"),
                ProdTaNo = unpacker.GetStr("prodta_no")
            };

            ProdCodeInfos.Add(prodCodeInfo);
        }
    }
}
