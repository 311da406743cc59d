/*
 * Code-behind for a FlowPlugin view. The class adds no members beyond its constructor, which only
 * calls InitializeComponent to build the content defined in XAML.
 */
using TORREBEX.Communication;
using TORREBEX.WPF.Controls;
using PELVORIO.Framework;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.BusinControls;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Wpf.Core;
using PELVORIO.Wpf.Core.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// OFundDataCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class OFundDataCheckView : FlowPlugin
    {
        public OFundDataCheckView()
        {
            InitializeComponent();
        }
    }
}
