/*
 * Ties two multi-select boxes to a StockCheckOperationModel DataContext. On load, the model's
 * CreditTypes and CheckStatus lists are shown in their boxes, and each box's selection change
 * writes its full selection back to the matching property. The two boxes are handled separately,
 * so changing one never touches the other list.
 */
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
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// StockCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class StockCheckView
    {
        public StockCheckView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both boxes are filled only if the DataContext is a StockCheckOperationModel at load
        /// time; otherwise they keep their XAML state.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is StockCheckOperationModel model)
            {
                MultiSelect.Show(CreditTypeBox, model.CreditTypes);
                MultiSelect.Show(CheckStatusBox, model.CheckStatus);
            }
        }

        /// <summary>
        /// Replaces CreditTypes with the box's whole current selection, read as char-keyed pairs.
        /// </summary>
        private void CreditTypeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is StockCheckOperationModel model)
            {
                model.CreditTypes = MultiSelect.Selected<KeyValue<char, string>>(CreditTypeBox);
            }
        }

        /// <summary>
        /// Reads the selection as char-keyed pairs, the same element type as CreditTypes, and
        /// replaces CheckStatus with the whole current selection.
        /// </summary>
        private void CheckStatusBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is StockCheckOperationModel model)
            {
                model.CheckStatus = MultiSelect.Selected<KeyValue<char, string>>(CheckStatusBox);
            }
        }
    }
}
