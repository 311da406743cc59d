/*
 * Code-behind for a FlowPlugin view with no members beyond a constructor that builds the content
 * defined in its XAML through InitializeComponent.
 */
using PELVORIO.Framework;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.BusinControls;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Wpf.Core;
using PELVORIO.Wpf.Core.Threading;
using System.Windows;
using System.Windows.Controls;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// OFundDataDealView.xaml 的交互逻辑
    /// </summary>
    public partial class OFundDataDealView : FlowPlugin
    {
        public OFundDataDealView()
        {
            InitializeComponent();
        }
    }
}
