/*
 * Code-behind for a user control whose content comes from its XAML; the constructor only builds
 * it.
 */
using System.Windows.Controls;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// NowLoading.xaml 的交互逻辑
    /// </summary>
    public partial class NowLoading : UserControl
    {
        public NowLoading()
        {
            InitializeComponent();
        }
    }
}
