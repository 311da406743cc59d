using PELVORIO.Framework;
using System.Windows;
using System.Windows.Controls;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// OFundSettleDateChangeView.xaml 的交互逻辑
    /// </summary>
    public partial class OFundSettleDateChangeView : UserControl
    {
        public OFundSettleDateChangeView()
        {
            // Loads the XAML. Named elements are usable only after this call.
            InitializeComponent();
        }
    }
}
