/*
 * Holds one settlement row for display: a selection flag, product and business identifiers, a row
 * count, a clearing balance and two fund settlement dates. Only IsChecked, FundSettleDate,
 * OrigFundSettleDate and Remark raise PropertyChanged through the base class's OnPropertyChanged.
 * A bound view therefore sees later edits to those four, but changes to the plain auto-properties
 * after binding are not announced.
 */
using PELVORIO.Plugins.SettleDomain.Model;
using System;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    /// <summary>
    /// FundSettleDate and OrigFundSettleDate are stored in separate fields, and no code here links
    /// them, so setting one leaves the other unchanged.
    /// </summary>
    public class SettlementModel : BaseNotifyPropertyChanged
    {
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public string ProdtaNo { get; set; }

        public string ProdtaName { get; set; }

        public int InitDate { get; set; }

        public DateTime InitDateFormat { get; set; }

        public string ProdCode { get; set; }

        public string ProdName { get; set; }

        public int BusinessFlag { get; set; }

        public string BusinessFlagCN { get; set; }

        public int RowCount { get; set; }

        public double ClearBalance { get; set; }

        public DateTime FundSettleDate
        {
            get
            {
                return fundSettleDate;
            }
            set
            {
                fundSettleDate = value;
                OnPropertyChanged("FundSettleDate");
            }
        }

        public DateTime OrigFundSettleDate
        {
            get
            {
                return origFundSettleDate;
            }
            set
            {
                origFundSettleDate = value;
                OnPropertyChanged("OrigFundSettleDate");
            }
        }

        public string Remark
        {
            get
            {
                return remark;
            }
            set
            {
                remark = value;
                OnPropertyChanged("Remark");
            }
        }
        /// <summary>
        /// These backing fields serve only the notifying properties above. The rest of the row's
        /// data lives in the compiler-generated fields of the auto-properties.
        /// </summary>
        private bool isChecked;

        private DateTime fundSettleDate;

        private DateTime origFundSettleDate;

        private string remark;
    }
}
