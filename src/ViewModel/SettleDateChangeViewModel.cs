/*
 * Backs a dialog for changing a fund settlement date. The caller fills the manager, fund and
 * original date fields, and the user edits InitDate and SettleDate. OKCommand closes the dialog
 * through DialogResult only when HasErrors is false after validation has been switched on.
 */
using PELVORIO.Plugins.SettleDomain.Model;
using System;
using System.Windows.Input;
using TORREBEX.WPF.Core;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel
{
    public class SettleDateChangeViewModel : BaseNotifyPropertyChanged
    {
        private DateTime initDate;
        private DateTime settleDate;
        private bool isStartValidation;
        private bool hasErrors;
        private bool? dialogResult;

        public string Title { get; set; } = "批量交收日期修改";
        public SettleDateChangeViewModel() : base()
        {

        }

        /// <summary>
        /// Plain auto-properties like this one and the code and name fields below raise no change
        /// notification, so they must be set before the view binds to them.
        /// </summary>
        public bool IsSingle { get; set; }

        /// <summary>
        /// 管理人代码
        /// </summary>
        public string ProdtaNo { get; set; }

        /// <summary>
        /// 管理人名称
        /// </summary>
        public string ProdtaName { get; set; }

        /// <summary>
        /// 基金代码
        /// </summary>
        public string ProdCode { get; set; }

        /// <summary>
        /// 基金名称
        /// </summary>
        public string ProdName { get; set; }

        /// <summary>
        /// 原资金交收日
        /// </summary>
        public DateTime OrigSettleDate { get; set; }
        
        /// <summary>
        /// 交易日期
        /// </summary>
        public DateTime InitDate { get { return this.initDate; } set { this.initDate = value; base.OnPropertyChanged("InitDate"); } }

        /// <summary>
        /// 资金交收日
        /// </summary>
        public DateTime SettleDate { get { return settleDate; } set { settleDate = value; base.OnPropertyChanged("SettleDate"); } }

        public bool IsStartValidation { get { return this.isStartValidation; } set { this.isStartValidation = value; base.OnPropertyChanged("IsStartValidation"); } }
        /// <summary>
        /// Never set inside this class; its value comes from whatever binds to it.
        /// </summary>
        public bool HasErrors { get { return this.hasErrors; } set { this.hasErrors = value; base.OnPropertyChanged("HasErrors"); } }
        public bool? DialogResult { get { return dialogResult; } set { dialogResult = value; base.OnPropertyChanged("DialogResult"); } }

        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Set before HasErrors is read, so anything reacting to this change can update
                    // HasErrors first. If errors remain, DialogResult is left as it was and the
                    // dialog stays open.
                    this.IsStartValidation = true;
                    if (!this.HasErrors)
                    {
                        this.DialogResult = true;
                    }
                });
            }
        }
    }
}
