using TORREBEX.WPF.Controls;
using System.Windows;
using System.Windows.Controls;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel;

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

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is FundPreUnFrozenViewModel model)
            {
                MultiSelect.Show(BusinessFlagBox, model.BusinessFlag);
            }
        }

        private void BusinessFlagBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is FundPreUnFrozenViewModel model)
            {
                model.BusinessFlag = MultiSelect.Selected<KeyValue<int, string>>(BusinessFlagBox);
            }
        }

        /// <summary>
        /// A query only counts the records: once the count is in, the pager goes to page 1, which loads its rows;
        /// a count of 0 goes to page 0, which empties the grid.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is FundPreUnFrozenViewModel model)
            {
                model.PropertyChanged += (o, args) =>
                {
                    if (args.PropertyName == nameof(model.RecordCount))
                    {
                        model.CurrentPage = model.RecordCount > 0 ? 1 : 0;
                    }
                };
            }
        }
    }
}
