using TORREBEX.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// FundPreUnfreezeView.xaml 的交互逻辑
    /// </summary>
    public partial class FundPreUnfreezeView
    {
        public FundPreUnfreezeView()
        {
            // Loads the XAML content, so named elements are usable only after this call.
            InitializeComponent();
        }
    }
}
