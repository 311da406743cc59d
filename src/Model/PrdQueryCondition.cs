/*
 * Root element of the XML file of saved query conditions, holding one condition object for the
 * fund check screen and one for the stock check screen.
 */
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Wpf.Core.Threading;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using System.Xml.Serialization;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    /// <summary>
    /// 产品明细查询条件
    /// </summary>
    [XmlRoot("PrdQueryCondition")]
    public class PrdQueryCondition
    {
        public PrdQueryCondition()
        {
            // Both conditions are created here, so neither is null on a new object.
            PrdFundCheckCondition = new PrdCheckCondition();
            PrdStockCheckCondition = new PrdStockCheckCondition();
        }

        /// <summary>
        /// 产品资金占款查询条件
        /// </summary>
        [XmlElement("PrdFundCheckCondition")]
        public PrdCheckCondition PrdFundCheckCondition { get; set; }
        /// <summary>
        /// 产品证劵头寸查询条件
        /// </summary>
        [XmlElement("PrdStockCheckCondition")]
        public PrdStockCheckCondition PrdStockCheckCondition { get; set; }
    }
}
