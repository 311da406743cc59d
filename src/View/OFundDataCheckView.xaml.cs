using TORREBEX.Communication;
using TORREBEX.WPF.Controls;
using PELVORIO.Framework;
using PELVORIO.Framework.Models;
using PELVORIO.Framework.Models.LocalStorage;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.BusinControls;
using PELVORIO.Plugins.SettleDomain.Domain.Request;
using PELVORIO.Plugins.SettleDomain.Helper;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.BusinView;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.SettleDomain.ViewModel;
using PELVORIO.UI.Wpf.Communication.Command;
using PELVORIO.UI.Wpf.Communication.View;
using PELVORIO.UI.Wpf.Communication.View.BusinView;
using PELVORIO.UI.Wpf.Communication.ViewModel;
using PELVORIO.Wpf.Core;
using PELVORIO.Wpf.Core.Extends;
using PELVORIO.Wpf.Core.Information;
using PELVORIO.Wpf.Core.Threading;
using PELVORIO.Wpf.WorkflowEngin.Wpf.ViewModel;
using Microsoft.Windows.Controls.Primitives;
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
            // View for the OFundDataCheck step. It only loads the XAML, so named elements and
            // bindings exist only after InitializeComponent returns, and added setup must come
            // after it.
            InitializeComponent();
        }
    }
}
