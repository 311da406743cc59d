/*
 * Collects the index numbers returned for a fund check index query. Each Parser(IT2UnPacker) call
 * appends the "indexno" integer to Indices, the list CommandManager returns.
 */
using TORREBEX.Communication;
using PELVORIO.Wpf.Core.Sdk;
using System.Collections.Generic;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class PrdFundCheckIndexResponse : IResponse
    {
        public PrdFundCheckIndexResponse()
        {
            // Created empty, so a reply with no rows yields an empty list rather than null.
            this.Indices = new List<int>();
        }

        /// <summary>
        /// 请求结果集
        /// </summary>
        public List<int> Indices
        {
            get;
            private set;
        }        

        public void Parser(object info)
        {
        }

        /// <summary>
        /// 解析请求结果 分包
        /// </summary>
        public void Parser(IT2UnPacker unpacker)
        {
            this.Indices.Add(unpacker.GetInt("indexno"));
        }
    }
}
