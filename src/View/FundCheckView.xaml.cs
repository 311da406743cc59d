/*
 * Keeps a multi-select credit type box in step with the CreditTypes list of a
 * FundCheckOperationModel DataContext. The load handler pushes the model's list into the box, and
 * each selection change writes the box's selection back.
 */
using PELVORIO.Framework;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel;
using PELVORIO.Plugins.SettleDomain.BusinControls;
using PELVORIO.Wpf.Core.Threading;
using PELVORIO.Wpf.Core;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// FundCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class FundCheckView
    {
        public FundCheckView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing unless the DataContext is already a FundCheckOperationModel when the view
        /// loads; a context set later is not shown in the box.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is FundCheckOperationModel model)
            {
                MultiSelect.Show(CreditTypeBox, model.CreditTypes);
            }
        }

        private void CreditTypeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is FundCheckOperationModel model)
            {
                // Replaces the model's list with the whole current selection on every change,
                // instead of adding or removing single items.
                model.CreditTypes = MultiSelect.Selected<KeyValue<char, string>>(CreditTypeBox);
            }
        }
    }
}
