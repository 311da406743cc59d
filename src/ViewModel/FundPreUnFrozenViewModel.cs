/*
 * Drives a pre-unfreeze screen for settlement rows. Choosing a registrar reloads the product list
 * in the background. Query copies the chosen filters into the shared condition struct and fetches
 * only the record count, and setting CurrentPage then loads that page using the same stored
 * filters. Confirmed rows are sent as one request each, all in parallel, and their errors are
 * merged into one message. Counters make sure that only the newest registrar change or page change
 * writes to the bound collections, and IsActive marks the busy periods.
 */
using TORREBEX.WPF.Controls;
using TORREBEX.WPF.Core;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using PELVORIO.Wpf.Core.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel
{
    /// <summary>
    /// 预解冻ViewModel
    /// </summary>
    public class FundPreUnFrozenViewModel : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Starts with empty collections and no business flags selected. The flag choices come from
        /// FlowDetailContext.BusinessFlag, and the page size is 1000 rows.
        /// </summary>
        public FundPreUnFrozenViewModel(int menuId, string versionNo)
        {
            this.menuId = menuId;
            this.versionNo = versionNo;
            DataSource = new ObservableCollection<SettlementModel>();
            ProdCodeList = new ObservableCollection<ProdCodeInfo>();
            BusinessFlagList = FlowDetailContext.BusinessFlag;
            BusinessFlag = new List<KeyValue<int, string>>();
            PageSize = 1000;
        }

        private string versionNo;

        private int menuId;

        /// <summary>
        /// Counts registrar changes. Each product load keeps the number it started with and drops
        /// its result if the counter has moved on since then.
        /// </summary>
        private int prodtaChanges;

        /// <summary>
        /// Does the same job as prodtaChanges, but for page loads.
        /// </summary>
        private int pageChanges;

        #region 字段
        /// <summary>
        /// Holds a snapshot of the filters, taken by Query. Page loads and unfreeze requests read
        /// this snapshot, not the live bound properties, so editing a filter after a query has no
        /// effect on them until Query runs again.
        /// </summary>
        private struct QueryCondition
        {
            public string ProdTaNo { get; set; }
            public string ProdCode { get; set; }
            public string EnBusinessFlag { get; set; }
            public string FundAccount { get; set; }
        }

        private QueryCondition condition;

        private bool isActive;
        public bool IsActive { get { return isActive; } set { isActive = value; OnPropertyChanged("IsActive"); } }
        private bool isSelAll;
        public bool IsSelAll
        {
            get { return isSelAll; }
            set
            {
                isSelAll = value;
                OnPropertyChanged("IsSelAll");
            }
        }
        private IEnumerable<ProdExchArgInfo> prodtaNoList;
        public IEnumerable<ProdExchArgInfo> ProdtaNoList { get { return this.prodtaNoList; } set { this.prodtaNoList = value; OnPropertyChanged("ProdtaNoList"); } }
        private ProdExchArgInfo prodtaNo;
        /// <summary>
        /// Any assignment starts a product reload through ProdtaChanged, even one with the same
        /// value, because the setter does not compare values.
        /// </summary>
        public ProdExchArgInfo ProdtaNo { get { return prodtaNo; } set { prodtaNo = value; OnPropertyChanged("ProdtaNo"); ProdtaChanged(value); } }
        private ObservableCollection<ProdCodeInfo> prodCodeList;
        public ObservableCollection<ProdCodeInfo> ProdCodeList { get { return this.prodCodeList; } set { this.prodCodeList = value; OnPropertyChanged("ProdCodeList"); } }
        private ProdCodeInfo prodCode;
        public ProdCodeInfo ProdCode { get { return this.prodCode; } set { this.prodCode = value; OnPropertyChanged("ProdCode"); } }
        private bool prodCodeRefresh;
        public bool ProdCodeRefresh { get { return this.prodCodeRefresh; } set { this.prodCodeRefresh = value; OnPropertyChanged("ProdCodeRefresh"); } }
        public List<KeyValue<int, string>> BusinessFlagList { get; private set; }
        private List<KeyValue<int, string>> businessFlag;
        public List<KeyValue<int, string>> BusinessFlag { get { return this.businessFlag; } set { this.businessFlag = value; OnPropertyChanged("BusinessFlag"); } }
        private string fundAccount;
        public string FundAccount { get { return this.fundAccount; } set { this.fundAccount = value; OnPropertyChanged("FundAccount"); } }
        private ObservableCollection<SettlementModel> dataSource;
        public ObservableCollection<SettlementModel> DataSource { get { return this.dataSource; } set { this.dataSource = value; OnPropertyChanged("DataSource"); } }
        private int currentPage;
        /// <summary>
        /// Setting a page clears the grid. A value of 1 or more then loads that page, while 0 or
        /// less leaves the grid empty.
        /// </summary>
        public int CurrentPage { get { return currentPage; } set { currentPage = value; OnPropertyChanged("CurrentPage"); ChangePage(value); } }
        private int pageSize;
        public int PageSize { get { return pageSize; } set { pageSize = value; OnPropertyChanged("PageSize"); } }
        private int recordCount;
        public int RecordCount { get { return recordCount; } set { recordCount = value; OnPropertyChanged("RecordCount"); } }

        #endregion

        #region 命令

        public ICommand QueryCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Query();
                });
            }
        }

        public ICommand ModifyCommand
        {
            get
            {
                // Wraps the one row passed as the command parameter in a list, so a single row
                // goes through the batch path.
                return new RelayCommand<SettlementModel>(o =>
                {
                    Modify(new List<SettlementModel> { o });
                });
            }
        }

        public ICommand SelAllCommand
        {
            get
            {
                // Copies the checkbox state onto every row currently loaded. IsSelAll itself is
                // left unchanged here.
                return new RelayCommand<bool>(isChecked =>
                {
                    if (DataSource != null)
                    {
                        foreach (var i in DataSource)
                        {
                            i.IsChecked = isChecked;
                        }
                    }
                });
            }
        }

        #endregion

        #region 操作函数

        /// <summary>
        /// 产品TA更改事件
        /// </summary>
        /// <param name="prodta"></param>
        private async void ProdtaChanged(ProdExchArgInfo prodta)
        {
            // The old selection and list are cleared before the counter moves, so the product box
            // empties at once, even when this load is later discarded.
            ProdCode = null;
            ProdCodeList?.Clear();

            int change = ++prodtaChanges;
            // A null registrar loads nothing, so the refresh flag is set only for a registrar.
            ProdCodeRefresh = prodta != null;
            if (prodta != null)
            {
                var res = await Task.Run(() =>
                {
                    // A registrar number of "!" is sent to the product query as an empty string,
                    // and every other number is sent unchanged.
                    var prodtaNoTemp = prodta.ProdtaNo == "!" ? "" : prodta.ProdtaNo;
                    var tres = FlowDetailContext.QueryProdCode(menuId, versionNo, prodtaNoTemp, "");

                    return tres;
                });
                // A later registrar change has cleared the list and owns it, and the refresh flag, now.
                if (change != prodtaChanges)
                {
                    return;
                }
                if (res.IsError)
                {
                    Tools.MessageBox(res.ErrorInfo, MessageBoxEm.Error, MessageBoxButton.OK);
                }
                else
                {
                    // Puts a "!" entry first, which is the value Query uses when no product is
                    // chosen, and selects it. After a successful load, the product filter
                    // therefore starts on that entry.
                    ProdCodeList.Add(new ProdCodeInfo
                    {
                        ProdCode = "!",
                        ProdName = "全部"
                    });
                    foreach (var t in res.Result)
                    {
                        ProdCodeList.Add(t);
                    }
                    ProdCode = ProdCodeList?.FirstOrDefault();
                }

                // Reached after both success and error, so the newest change always turns the
                // refresh flag off.
                ProdCodeRefresh = false;
            }
        }

        // 查询
        private async void Query()
        {
            IsActive = true;

            // If no registrar or product is selected, "!" is used instead. The fund account is
            // copied as it is, including when it is null.
            condition.ProdTaNo = ProdtaNo?.ProdtaNo ?? "!";
            condition.ProdCode = ProdCode?.ProdCode ?? "!";
            // If BusinessFlag is null, the flag filter becomes an empty string. Otherwise the
            // selected entries go to Tools.GetSplitStr together with "Key" and ','.
            condition.EnBusinessFlag = BusinessFlag != null ? Tools.GetSplitStr(BusinessFlag, "Key", ',') : "";
            condition.FundAccount = this.FundAccount;

            // Only the total is fetched here. Rows are loaded only when CurrentPage is set, and
            // that load uses the condition stored just above.
            var res = await Task.Run(() =>
            {
                var tres = GetRecordCount(menuId, condition.ProdTaNo, condition.ProdCode, condition.EnBusinessFlag, condition.FundAccount);

                return tres;
            });
            if (res.IsError)
            {
                Tools.MessageBox(res.ErrorInfo, MessageBoxEm.Error, MessageBoxButton.OK);
                IsActive = false;
                // On error, the count is reset to 0 so that the previous query's total does not
                // stay on screen.
                this.RecordCount = 0;
                return;
            }
            this.RecordCount = res.Result;

            IsActive = false;
        }

        /// <summary>
        /// 更改分页
        /// </summary>
        /// <param name="page"></param>
        private async void ChangePage(int page)
        {
            // The grid is emptied before the counter moves, so stale rows go away at once, even if
            // this load is later overtaken.
            this.DataSource.Clear();
            int change = ++pageChanges;
            // The busy flag is raised only when a load will actually run.
            IsActive = page > 0;
            if (page > 0)
            {
                var res = await Task.Run(() =>
                {
                    // The lambda reads PageSize and condition when the worker runs, not at the
                    // moment the page was set.
                    var tres = GetRecord(page, this.PageSize, this.menuId, condition.ProdTaNo, condition.ProdCode, condition.EnBusinessFlag, condition.FundAccount);
                    return tres;
                });
                // A later page change has cleared the grid and owns it, and the busy flag, now.
                if (change != pageChanges)
                {
                    return;
                }
                if (res.IsError)
                {
                    Tools.MessageBox(res.ErrorInfo, MessageBoxEm.Error, MessageBoxButton.OK);
                    IsActive = false;
                    return;
                }

                foreach (var t in res.Result)
                {
                    this.DataSource.Add(t);
                }
                IsActive = false;
            }
        }

        private void Modify(IEnumerable<SettlementModel> list)
        {
            // No request is sent unless the user answers Yes.
            if (HsMessageBox.Show("确认解冻?", "操作确认", MessageBoxButton.YesNo, true) == MessageBoxResult.Yes)
            {
                Update(list);
            }
        }

        // 修改
        private async void Update(IEnumerable<SettlementModel> list)
        {
            IsActive = true;
            // Continues only after every row's request has finished, so a single message reports
            // the result of the whole batch.
            var res = await BatchModify(list);
            if (res.IsError)
            {
                HsMessageBox.ShowException(Application.Current.MainWindow, "解冻失败！", res.ErrorInfo, "错误", MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);

            }
            else
            {
                Tools.MessageBox("解冻成功！", MessageBoxEm.Info, MessageBoxButton.OK);
            }
            IsActive = false;
        }
        #endregion

        #region 批量修改

        // 批量修改
        private async Task<ITaskResult> BatchModify(IEnumerable<SettlementModel> list)
        {
            // Starts as success, and any failed row sets IsError. An empty list therefore returns
            // success without sending anything.
            ITaskResult result = new TaskResult();

            var tasks = new List<Task<ITaskResult>>();
            foreach (var item in list)
            {
                // A task is started for each row before any of them is awaited, so the requests
                // run at the same time.
                var t = Task<ITaskResult>.Run(() =>
                {
                    var res = PreUnFrozen(item, menuId);
                    return res;
                });

                tasks.Add(t);
            }

            // Task.WhenAll returns results in the order the rows were given, so the merged message
            // lists failures in row order.
            var resresult = await Task.WhenAll(tasks);
            foreach (var res in resresult)
            {
                if (res.IsError)
                {
                    result.IsError = true;
                    // Each failure adds its text and then a blank line. For example, two failed
                    // rows produce two blocks separated by an empty line, while successful rows
                    // add nothing.
                    result.ErrorInfo += res.ErrorInfo + "\n\n";
                }
            }

            return result;
        }
        #endregion

        #region 查询函数

        // 查询记录数
        private ITaskResult<int> GetRecordCount(int menuid, string prodtaNo, string prodCode, string enBusinessFlag, string fundAccount)
        {
            var result = new TaskResult<int>();

            var request = new SettlementQueryRecordCountRequest { MenuId = menuid, ProdTaNo = prodtaNo, ProdCode = prodCode, EnBusinessFlag = enBusinessFlag, FundAccount = fundAccount };
            // The callback first copies the error flag. It then stores either an error text made
            // from the message and path, or the count.
            FlowDetailContext.CommandManager.SettlementQueryRecordCountCommand.ExecuteSync(request, wr =>
            {
                result.IsError = wr.IsError;
                if (wr.IsError)
                {
                    result.ErrorInfo = string.Format("{0} {1}", wr.ErrorMessage, wr.ErrorPath);
                    return;
                }
                result.Result = wr.Result;
            });

            return result;
        }

        // 分页查询
        private ITaskResult<IList<SettlementModel>> GetRecord(int pageIndex, int pageSize, int menuid, string prodtaNo, string prodCode, string enBusinessFlag, string fundAccount)
        {
            var result = new TaskResult<IList<SettlementModel>>();

            // The same filters as the count, the fund account included.
            var request = new SettlementQueryRequest { MenuId = menuid, PageNo = pageIndex, PageSize = pageSize, ProdTaNo = prodtaNo, ProdCode = prodCode, EnBusinessFlag = enBusinessFlag, FundAccount = fundAccount };
            FlowDetailContext.CommandManager.SettlementQueryCommand.ExecuteSync(request, wr =>
            {
                result.IsError = wr.IsError;
                if (wr.IsError)
                {
                    result.ErrorInfo = string.Format("{0} {1}", wr.ErrorMessage, wr.ErrorPath);
                    return;
                }

                // Turns each returned record into a display row, and adds it to the result only
                // when the query succeeded.
                IList<SettlementModel> list = new List<SettlementModel>();
                foreach (var res in wr.Result)
                {
                    var item = new SettlementModel
                    {
                        ProdtaNo = res.ProdtaNo,
                        InitDate = res.InitDate,
                        InitDateFormat = Tools.IntToDateTime(res.InitDate),
                        ProdCode = res.ProdCode,
                        ProdName = res.ProdName,
                        FundSettleDate = Tools.IntToDateTime(res.FundSettleDate),
                        BusinessFlag = res.BusinessFlag,
                        ClearBalance = res.ClearBalance,
                        RowCount = res.RowCount,
                        Remark = res.Remark,
                    };
                    // An original settle date of 0 falls back to the converted settle date, so for
                    // such rows both date columns show the same value.
                    item.OrigFundSettleDate = res.OrigFundSettleDate == 0 ? item.FundSettleDate : Tools.IntToDateTime(res.OrigFundSettleDate);

                    // The registrar name comes from the registrar list; when nothing matches, the
                    // registrar number is shown.
                    var pt = ProdtaNoList.FirstOrDefault(i => i.ProdtaNo == item.ProdtaNo);
                    item.ProdtaName = pt?.ProdtaName ?? item.ProdtaNo;
                    // A flag with no entry in BusinessFlagList is shown as its number in text. For
                    // example, flag 7 with no match is shown as "7".
                    var fl = BusinessFlagList.FirstOrDefault(i => i.Key == item.BusinessFlag);
                    item.BusinessFlagCN = fl?.Value ?? item.BusinessFlag.ToString();
                    list.Add(item);
                }
                result.Result = list;
            });

            return result;
        }
        #endregion

        #region 修改命令

        // 修改数据
        private ITaskResult PreUnFrozen(SettlementModel model, int menuid)
        {
            // Runs on a worker thread for each row, and reads condition when it runs.
            ITaskResult result = new TaskResult();

            // Rows are identified by registrar, product and business flag, within the fund account
            // that the query that loaded them was filtered on.
            var request = new FundPreUnFrozenRequest { ProdtaNo = model.ProdtaNo, ProdCode = model.ProdCode, BusinessFlag = model.BusinessFlag, FundAccount = condition.FundAccount, MenuId = menuid };
            FlowDetailContext.CommandManager.FundPreUnFrozenCommand.ExecuteSync(request, res =>
            {
                result.IsError = res.IsError;
                if (res.IsError)
                {
                    // The error text names the row's registrar, product code and product name, so
                    // the merged text from BatchModify shows which rows failed.
                    var temp = string.Format("产品TA:{0},产品代码:{1},产品名称:{2},错误信息:", model.ProdtaNo, model.ProdCode, model.ProdName);
                    result.ErrorInfo = string.Format("{0}{1} {2}", temp, res.ErrorMessage, res.ErrorPath);
                }
            });

            return result;
        }
        #endregion
    }
}
