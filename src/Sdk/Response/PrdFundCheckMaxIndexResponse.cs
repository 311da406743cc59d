/*
 * Holds the single "max_index" value of a fund check maximum index query, which CommandManager
 * returns as an int.
 */
using TORREBEX.Communication;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class PrdFundCheckMaxIndexResponse : IResponse
    {
        public PrdFundCheckMaxIndexResponse()
        {
        }

        /// <summary>
        /// 请求结果集
        /// </summary>
        public int MaxIndex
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
            // Each call overwrites the value, so with several rows the last one wins; with none it
            // stays 0.
            this.MaxIndex = unpacker.GetInt("max_index");
        }
    }
}
