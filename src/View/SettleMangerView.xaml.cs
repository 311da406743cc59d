/*
 * Code-behind of a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// 交收管理页面，DataContext为SettleMangerViewModel
    /// </summary>
    public partial class SettleMangerView : UserControl
    {
        public SettleMangerView()
        {
            InitializeComponent();
        }
    }
}
