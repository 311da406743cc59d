/*
 * Backs a confirmation dialog. It exposes a title, read-only display text and dates that are set
 * from outside, and an editable day count, and its OK command reports acceptance through
 * DialogResult with a change notification.
 */
using TORREBEX.WPF.Controls;
using TORREBEX.WPF.Core;
using PELVORIO.Plugins.SettleDomain.Model;
using System.Windows;
using System.Windows.Input;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel
{
    public class DelayPreClearDealViewModel : BaseNotifyPropertyChanged
    {
        private string title;
        public string Title { get { return this.title; } set { this.title = value; OnPropertyChanged("Title"); } }

        private bool? dialogResult;
        public bool? DialogResult { get { return this.dialogResult; } set { this.dialogResult = value; OnPropertyChanged("DialogResult"); } }

        /// <summary>
        /// Starts at 1. The setter does no range check, so any int that the view binds is stored.
        /// </summary>
        private int delayDay = 1;
        public int DelayDay { get { return this.delayDay; } set { this.delayDay = value; OnPropertyChanged("DelayDay"); } }

        public string ProdtaCN { get; set; }
        public string ProdCodeCN { get; set; }
        public string BusinessFlagCN { get; set; }
        public int AffirmDate { get; set; }
        public int DelayDate { get; set; }

        /// <summary>
        /// Each read returns a new RelayCommand. Running it only sets DialogResult to true, and
        /// nothing in this class sets DialogResult to false.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    DialogResult = true;
                });
            }
        }
    }
}
