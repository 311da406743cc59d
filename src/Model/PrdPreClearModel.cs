using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Threading;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using System.Xml.Serialization;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    /// <summary>
    /// 产品实时清算实体类
    /// </summary>
    public class PrdPreClearModel
    {
        /// <summary>
        /// 交易确认日期
        /// </summary>
        public int AffirmDate { get; set; }

        /// <summary>
        /// 交易发生日
        /// </summary>
        public int SettleDate { get; set; }

        /// <summary>
        /// 产品账套
        /// </summary>
        public string ProdtaNo { get; set; }

        /// <summary>
        /// 产品账套名称
        /// </summary>
        public string ProdtaName { get; set; }

        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProdName { get; set; }

        /// <summary>
        /// 业务类型代号
        /// </summary>
        public int BusinessFlag { get; set; }

        /// <summary>
        /// 中文业务类型
        /// </summary>
        public string BusinessFlagCN { get; set; }

        /// <summary>
        /// 发生金额
        /// </summary>
        public double SumBalance { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否预清算
        /// </summary>
        public bool IsPre { get; set; }

        /// <summary>
        /// 清算节点标识
        /// </summary>
        public int SettNodeId { get; set; }
    }
}
