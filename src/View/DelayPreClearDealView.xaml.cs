/*
 * Code-behind for a dialog window that builds its XAML content and makes the application's main
 * window its owner.
 */
using TORREBEX.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// DelayPreClearDealView.xaml 的交互逻辑
    /// </summary>
    public partial class DelayPreClearDealView : HsWindow
    {
        public DelayPreClearDealView()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }
    }
}
