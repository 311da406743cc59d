using PELVORIO.Plugins.SettleDomain.Model;
using System;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    /// <summary>
    /// 索引
    /// </summary>
    public class UftIndex
    {
        /// <summary>
        /// 节点
        /// </summary>
        public int NodeId { get; set; }

        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; set; }
    }
}
