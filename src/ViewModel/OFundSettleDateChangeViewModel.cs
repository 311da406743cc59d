/*
 * Backs a screen that lists settlement records filtered by TA, product, business flag and date
 * range, and lets the user change their fund settle date for one row or for many checked rows.
 * Choosing a TA reloads the product list. Query copies the filters into the condition field and
 * fetches only the total count, while rows are fetched page by page whenever CurrentPage is set,
 * always using that copy. Product and page loads run on the thread pool and use counters so that a
 * result arriving after a newer load is dropped. A change opens a dialog and, on confirmation,
 * sends one update per row in parallel and reports all failures together.
 */
using TORREBEX.WPF.Controls;
using TORREBEX.WPF.Core;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.View;
using PELVORIO.Wpf.Core.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel
{
    /// <summary>
    /// Holds filter, paging and grid state for one menu; menuId goes into every backend request,
    /// and versionNo only into the product-code query.
    /// </summary>
    public class OFundSettleDateChangeViewModel : BaseNotifyPropertyChanged
    {
        #region 变量
        private string versionNo;//当前版本
        private int menuId;
        /// <summary>
        /// Filter copy written by Query and read by every later page load, so editing the filter
        /// controls has no effect on paging until Query runs again. It is a struct held in a field,
        /// so its properties are assigned in place.
        /// </summary>
        private QueryCondition condition;
        private bool isActive;
        private bool isSelAll;
        private IEnumerable<ProdExchArgInfo> prodtaNoList;
        private ProdExchArgInfo prodtaNo;
        private ObservableCollection<ProdCodeInfo> prodCodeList;
        private ProdCodeInfo prodCode;
        private bool prodCodeRefresh;
        private List<KeyValue<int, string>> businessFlag;
        private ObservableCollection<SettlementModel> dataSource;
        private DateTime? beginDate;
        private DateTime? endDate;

        private int currentPage;
        private int pageSize;
        private int recordCount;
        /// <summary>
        /// Counters for product and page loads: each TA or page change increments one, and an
        /// awaited load applies its result only if its own number is still the latest.
        /// </summary>
        private int prodtaChanges;
        private int pageChanges;
        #endregion

        #region 构造函数
        public OFundSettleDateChangeViewModel(int menuId, string versionNo)
        {
            this.menuId = menuId;
            this.versionNo = versionNo;
            DataSource = new ObservableCollection<SettlementModel>();
            ProdCodeList = new ObservableCollection<ProdCodeInfo>();
            // Shared list of all known flags, used in GetRecord to turn a row's numeric flag into
            // display text.
            BusinessFlagList = FlowDetailContext.BusinessFlag;
            // Starts empty; Query turns the selected flags into the EnBusinessFlag string.
            BusinessFlag = new List<KeyValue<int, string>>();
            // Rows per page, sent with every page request.
            PageSize = 1000;
        }
        #endregion 构造函数

        #region 属性
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                this.OnPropertyChanged(m => m.IsActive);
            }
        }
        public bool IsSelAll
        {
            get
            {
                return isSelAll;
            }
            set
            {
                isSelAll = value;
                this.OnPropertyChanged(m => m.IsSelAll);
            }
        }
        public IEnumerable<ProdExchArgInfo> ProdtaNoList
        {
            get
            {
                return prodtaNoList;
            }
            set
            {
                prodtaNoList = value;
                this.OnPropertyChanged(m => m.ProdtaNoList);
            }
        }
        public ProdExchArgInfo ProdtaNo
        {
            get
            {
                return prodtaNo;
            }
            set
            {
                prodtaNo = value;
                this.OnPropertyChanged(m => m.ProdtaNo);
                // Every assignment, including the same TA again or null, clears and reloads the
                // product list.
                ProdtaChanged(value);
            }
        }
        public ObservableCollection<ProdCodeInfo> ProdCodeList
        {
            get
            {
                return prodCodeList;
            }
            set
            {
                prodCodeList = value;
                this.OnPropertyChanged(m => m.ProdCodeList);
            }
        }
        public ProdCodeInfo ProdCode
        {
            get
            {
                return prodCode;
            }
            set
            {
                prodCode = value;
                this.OnPropertyChanged(m => m.ProdCode);
            }
        }
        public bool ProdCodeRefresh
        {
            get
            {
                return prodCodeRefresh;
            }
            set
            {
                prodCodeRefresh = value;
                this.OnPropertyChanged(m => m.ProdCodeRefresh);
            }
        }
        /// <summary>
        /// Lookup table for BusinessFlagCN; BusinessFlag below holds only the user's selection.
        /// </summary>
        public List<KeyValue<int, string>> BusinessFlagList { get; private set; }
        public List<KeyValue<int, string>> BusinessFlag
        {
            get
            {
                return businessFlag;
            }
            set
            {
                businessFlag = value;
                this.OnPropertyChanged(m => m.BusinessFlag);
            }
        }
        public ObservableCollection<SettlementModel> DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                dataSource = value;
                this.OnPropertyChanged(m => m.DataSource);
            }
        }
        public DateTime? BeginDate
        {
            get
            {
                return beginDate;
            }
            set
            {
                beginDate = value;
                this.OnPropertyChanged(m => m.BeginDate);
            }
        }
        public DateTime? EndDate
        {
            get
            {
                return endDate;
            }
            set
            {
                endDate = value;
                this.OnPropertyChanged(m => m.EndDate);
            }
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
                this.OnPropertyChanged(m => m.CurrentPage);
                // Any assignment reloads the grid with that page using the condition from the last
                // Query, even when the value is unchanged; a value of 0 or less only clears the
                // grid.
                ChangePage(value);
            }
        }

        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                pageSize = value;
                this.OnPropertyChanged(m => m.PageSize);
            }
        }

        /// <summary>
        /// 所有数据的总数
        /// </summary>
        public int RecordCount
        {
            get
            {
                return recordCount;
            }
            set
            {
                recordCount = value;
                this.OnPropertyChanged(m => m.RecordCount);
            }
        }

        /// <summary>
        /// 查询命令
        /// </summary>
        public ICommand QueryCommand => new RelayCommand(() =>
        {
            // Each read of QueryCommand builds a new command; Query itself only refreshes
            // RecordCount and loads no rows.
            Query();
        });

        /// <summary>
        /// 修改交收日期命令
        /// </summary>
        public ICommand ModifyCommand => new RelayCommand<SettlementModel>(o =>
        {
            // A null row is ignored and no dialog opens.
            if (o != null)
            {
                Modify(new List<SettlementModel>() { o });
            }
        });
        /// <summary>
        /// 批量修改交收日期
        /// </summary>
        public ICommand BatchModifyCommand => new RelayCommand(() =>
        {
            // Only checked rows are sent; an empty selection shows a message instead of opening
            // the dialog.
            var selectedItems = DataSource.Where(i => i.IsChecked);
            if (selectedItems.Count() > 0)
            {
                Modify(selectedItems);
            }
            else
            {
                //未选中一条记录！
                Tools.MessageBox($"未选中一条记录！", MessageBoxEm.Default, MessageBoxButton.OK);
            }
        });
        /// <summary>
        /// 全选命令
        /// </summary>
        public ICommand SelAllCommand => new RelayCommand<bool>(isChecked =>
        {
            // Sets every row to the passed state; IsSelAll itself is not changed here.
            if (DataSource != null)
            {
                foreach (var item in DataSource)
                {
                    item.IsChecked = isChecked;
                }
            }
        });
        #endregion

        #region 方法
        /// <summary>
        /// 产品TA改变
        /// </summary>
        /// <param name="prodta"></param>
        private async void ProdtaChanged(ProdExchArgInfo prodta)
        {
            // Selection and list are cleared first, so a Query made while the new list loads sends
            // "!" for the product.
            ProdCode = null;
            ProdCodeList?.Clear();
            int change = ++prodtaChanges;
            // Stays true while the product list loads; a null TA loads nothing.
            ProdCodeRefresh = prodta != null;
            if (prodta != null)
            {
                var taskResult = await Task.Run(() =>
                {
                    // The "!" TA is sent as an empty string, so choosing that entry queries
                    // products without a TA filter.
                    string prodtaNo = prodta.ProdtaNo == "!" ? "" : prodta.ProdtaNo;
                    return FlowDetailContext.QueryProdCode(menuId, versionNo, prodtaNo, "");
                });
                // A later TA change has cleared the list and owns it, and the refresh flag, now.
                if (change != prodtaChanges)
                {
                    return;
                }
                if (taskResult.IsError)
                {
                    //数据查询出现失败！
                    Tools.MessageBox(taskResult.ErrorInfo, MessageBoxEm.Error, MessageBoxButton.OK);
                }
                else
                {
                    // A "!" entry labelled 全部 is placed first and becomes the selection, which
                    // Query passes on unchanged. On error the list stays empty and ProdCode stays
                    // null, so Query again falls back to "!".
                    ProdCodeList.Add(new ProdCodeInfo() { ProdCode = "!", ProdName = "全部" });
                    foreach (var item in taskResult.Result)
                    {
                        ProdCodeList.Add(item);
                    }
                    ProdCode = ProdCodeList?.FirstOrDefault();
                }
                // Reached on both success and error, so the refresh indicator is cleared once the
                // latest load finishes.
                ProdCodeRefresh = false;
            }
        }
        /// <summary>
        /// 查询
        /// </summary>
        private async void Query()
        {
            IsActive = true;
            // Missing TA or product selections become "!", the same value as the 全部 entry.
            condition.ProdTaNo = ProdtaNo?.ProdtaNo ?? "!";
            condition.ProdCode = ProdCode?.ProdCode ?? "!";
            // Built by Tools.GetSplitStr from the Key of each selected flag with ',' as separator;
            // a null selection list sends an empty string.
            condition.EnBusinessFlag = BusinessFlag != null ? Tools.GetSplitStr<KeyValue<int, string>>(BusinessFlag, nameof(KeyValue<int, string>.Key), ',') : "";
            // An empty date is sent as 0 rather than a converted date.
            condition.BeginDate = BeginDate == null ? 0 : Tools.DateTimeToIntDate(BeginDate.Value);
            condition.EndDate = EndDate == null ? 0 : Tools.DateTimeToIntDate(EndDate.Value);
            // The count request runs on the thread pool and reads the condition field when it
            // starts.
            var taskResult = await Task.Run(() =>
            {
                return GetRecordCount(menuId, condition.ProdTaNo, condition.ProdCode, condition.EnBusinessFlag, condition.BeginDate, condition.EndDate);
            });
            if (taskResult.IsError)
            {
                //数据查询出现失败！
                Tools.MessageBox(taskResult.ErrorInfo, MessageBoxEm.Error, MessageBoxButton.OK);
                // On failure the busy flag is cleared and RecordCount is reset to 0.
                IsActive = false;
                RecordCount = 0;
                return;
            }
            // Rows arrive only when CurrentPage is set afterwards, which calls ChangePage.
            RecordCount = taskResult.Result;
            IsActive = false;
        }
        /// <summary>
        /// 页码改变
        /// </summary>
        /// <param name="page"></param>
        private async void ChangePage(int page)
        {
            // Grid and select-all state are cleared before the request, so old rows never appear
            // under the new page number.
            DataSource.Clear();
            IsSelAll = false;
            int change = ++pageChanges;
            // Busy is shown only when there is a page to load.
            IsActive = page > 0;
            if (page > 0)
            {
                var taskResult = await Task.Run(() =>
                {
                    return GetRecord(page, PageSize, menuId, condition.ProdTaNo, condition.ProdCode, condition.EnBusinessFlag, condition.BeginDate, condition.EndDate);
                });
                // A later page change has cleared the grid and owns it, and the busy flag, now.
                if (change != pageChanges)
                {
                    return;
                }
                if (taskResult.IsError)
                {
                    //数据查询出现失败！
                    Tools.MessageBox(taskResult.ErrorInfo, MessageBoxEm.Error, MessageBoxButton.OK);
                    IsActive = false;
                    return;
                }
                // Rows are appended into the existing collection rather than replacing DataSource,
                // so bindings to it keep working.
                foreach (var item in taskResult.Result)
                {
                    DataSource.Add(item);
                }
                IsActive = false;
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="list"></param>
        private void Modify(IEnumerable<SettlementModel> list)
        {
            // The dialog starts with the current time as the new settle date.
            SettleDateChangeViewModel tvm = new SettleDateChangeViewModel();
            tvm.SettleDate = DateTime.Now;
            // For one row the dialog is filled with that row's details; for several rows only the
            // default date is set and IsSingle keeps its default.
            if (list.Count() == 1)
            {
                var item = list.First();
                tvm.IsSingle = true;
                tvm.ProdtaNo = item.ProdtaNo;
                tvm.ProdtaName = item.ProdtaName;
                tvm.ProdCode = item.ProdCode;
                tvm.ProdName = item.ProdName;
                tvm.OrigSettleDate = item.OrigFundSettleDate;
                // The dialog's InitDate is one day after the row's init date, e.g. a row
                // initialised on day D opens with D+1.
                tvm.InitDate = item.InitDateFormat.AddDays(1);
                tvm.Title = "交收日期修改";
            }
            SettleDateChangeView settleDateChangeView = new SettleDateChangeView() { DataContext = tvm };
            // Only a true dialog result applies the date the dialog left in tvm.SettleDate;
            // cancelling leaves the rows untouched.
            if (settleDateChangeView.ShowDialog().Value)
            {
                Update(list, tvm.SettleDate);
            }
        }

        /// <summary>
        /// 修改交收日期
        /// </summary>
        /// <param name="selectedItems"></param>
        /// <param name="settleDate"></param>
        private async void Update(IEnumerable<SettlementModel> selectedItems, DateTime settleDate)
        {
            // IsActive covers the whole batch and is cleared whether or not any row failed.
            IsActive = true;
            var result = await BatchModify(selectedItems, settleDate);
            if (result.IsError)
            {
                // All per-row failures arrive together in the one ErrorInfo string built by
                // BatchModify.
                HsMessageBox.ShowException(Application.Current.MainWindow, "修改失败！", result.ErrorInfo, "错误",
                     MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                //修改成功！
                Tools.MessageBox($"修改成功！", MessageBoxEm.Default, MessageBoxButton.OK);
            }
            IsActive = false;
        }
        /// <summary>
        /// 批量修改
        /// </summary>
        private async Task<ITaskResult> BatchModify(IEnumerable<SettlementModel> list, DateTime date)
        {
            // Starts as a non-error result and becomes an error if any row fails; rows that
            // succeed are still updated.
            ITaskResult result = new TaskResult();
            List<Task<ITaskResult>> taskList = new List<Task<ITaskResult>>();
            foreach (var item in list)
            {
                // Every row gets its own thread-pool task, so all updates run concurrently and
                // none waits for another.
                var task = Task.Run(() =>
                {
                    return UpdateSettleDate(item, menuId, date);
                });
                taskList.Add(task);
            }
            // WhenAll returns results in input order, so errors are listed in the same order as
            // the rows.
            var taskResultList = await Task.WhenAll(taskList);
            foreach (var item in taskResultList)
            {
                if (item.IsError)
                {
                    result.IsError = true;
                    // Each failure's text is followed by a blank line; with three rows where the
                    // first and third fail, ErrorInfo is error1, blank line, error3, blank line.
                    result.ErrorInfo += item.ErrorInfo + "\n\n";
                }
            }

            return result;
        }

        /// <summary>
        /// 查询记录数
        /// </summary>
        /// <param name="menuid"></param>
        /// <param name="prodtaNo"></param>
        /// <param name="prodCode"></param>
        /// <param name="enBusinessFlag"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private ITaskResult<int> GetRecordCount(int menuid
            , String prodtaNo
            , String prodCode
            , String enBusinessFlag
            , int beginDate
            , int endDate)
        {
            ITaskResult<int> result = new TaskResult<int>();
            // The callback fills result; the caller gets whatever it has set by the time
            // ExecuteSync returns.
            FlowDetailContext.CommandManager.SettlementQueryRecordCountCommand.ExecuteSync(
                new SettlementQueryRecordCountRequest
                {
                    MenuId = menuid,
                    ProdTaNo = prodtaNo,
                    ProdCode = prodCode,
                    EnBusinessFlag = enBusinessFlag,
                    BeginDate = beginDate,
                    EndDate = endDate
                },
                wr =>
                {
                    result.IsError = wr.IsError;
                    if (wr.IsError)
                    {
                        // Error text is the backend message, a space, then the error path.
                        result.ErrorInfo = $"{wr.ErrorMessage} {wr.ErrorPath}";
                    }
                    else
                    {
                        result.Result = wr.Result;
                    }
                });
            return result;
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="menuid"></param>
        /// <param name="prodtaNo"></param>
        /// <param name="prodCode"></param>
        /// <param name="enBusinessFlag"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private ITaskResult<IList<SettlementModel>> GetRecord(int pageIndex
            , int pageSize
            , int menuid
            , String prodtaNo
            , String prodCode
            , String enBusinessFlag
            , int beginDate
            , int endDate)
        {
            ITaskResult<IList<SettlementModel>> result = new TaskResult<IList<SettlementModel>>();
            // Same callback pattern as GetRecordCount; on success every backend item is mapped to
            // a SettlementModel with its integer dates converted to DateTime.
            FlowDetailContext.CommandManager.SettlementQueryCommand.ExecuteSync(
                new SettlementQueryRequest
                {
                    MenuId = menuid,
                    PageNo = pageIndex,
                    PageSize = pageSize,
                    ProdTaNo = prodtaNo,
                    ProdCode = prodCode,
                    EnBusinessFlag = enBusinessFlag,
                    BeginDate = beginDate,
                    EndDate = endDate
                },
                wr =>
                {
                    result.IsError = wr.IsError;
                    if (wr.IsError)
                    {
                        result.ErrorInfo = $"{wr.ErrorMessage} {wr.ErrorPath}";
                    }
                    else
                    {
                        List<SettlementModel> datalist = new List<SettlementModel>();
                        foreach (var item in wr.Result)
                        {
                            SettlementModel model = new SettlementModel()
                            {
                                ProdtaNo = item.ProdtaNo,
                                InitDate = item.InitDate,
                                InitDateFormat = Tools.IntToDateTime(item.InitDate),
                                ProdCode = item.ProdCode,
                                ProdName = item.ProdName,
                                FundSettleDate = Tools.IntToDateTime(item.FundSettleDate),
                                BusinessFlag = item.BusinessFlag,
                                ClearBalance = item.ClearBalance,
                                RowCount = item.RowCount,
                                Remark = item.Remark
                            };
                            // A zero original date falls back to the current settle date, so
                            // OrigFundSettleDate is always set for the dialog.
                            model.OrigFundSettleDate = item.OrigFundSettleDate == 0 ? model.FundSettleDate : Tools.IntToDateTime(item.OrigFundSettleDate);
                            // The TA name is looked up in the TA list. Without a match, the TA
                            // number itself is shown.
                            var prodtaInfo = ProdtaNoList.FirstOrDefault(i => i.ProdtaNo == model.ProdtaNo);
                            model.ProdtaName = prodtaInfo?.ProdtaName ?? model.ProdtaNo;
                            var business = BusinessFlagList.FirstOrDefault(i => i.Key == model.BusinessFlag);
                            // Flags missing from BusinessFlagList show their number, e.g. flag 7
                            // displays as "7".
                            model.BusinessFlagCN = business?.Value ?? model.BusinessFlag.ToString();
                            datalist.Add(model);
                        }
                        result.Result = datalist;
                    }
                });
            return result;
        }

        /// <summary>
        /// 修改记录集交收日期
        /// </summary>
        /// <param name="model"></param>
        /// <param name="menuid"></param>
        /// <param name="settleDate"></param>
        private ITaskResult UpdateSettleDate(SettlementModel model, int menuid, DateTime settleDate)
        {
            ITaskResult result = new TaskResult();
            // Converted once and used both in the request and in the remark written on success.
            int intDate = Tools.DateTimeToIntDate(settleDate);
            // Runs once per row from BatchModify's tasks; the request identifies the record by TA,
            // product, business flag and init date.
            FlowDetailContext.CommandManager.SettlementUpdateCommand.ExecuteSync(
                new SettlementUpdateRequest()
                {
                    ProdtaNo = model.ProdtaNo,
                    ProdCode = model.ProdCode,
                    BusinessFlag = model.BusinessFlag,
                    InitDate = model.InitDate,
                    SettleDate = intDate,
                    MenuId = menuid
                },
                res =>
                {
                    result.IsError = res.IsError;
                    StringBuilder tips = new StringBuilder();
                    if (res.IsError)
                    {
                        tips.Clear();
                        // The prefix names the row so that failures can be told apart in the
                        // combined message.
                        tips.Append($"产品TA:{model.ProdtaNo},产品代码:{model.ProdCode},产品名称:{model.ProdName},错误信息:");
                        result.ErrorInfo = $"{tips}{res.ErrorMessage} {res.ErrorPath}";
                        return;
                    }
                    // On success the row records the change in Remark, appending to existing text
                    // with a comma: an empty remark becomes "<old yyyyMMdd>-><new int date>", and
                    // a remark "x" becomes "x,<old>-><new>".
                    model.Remark = $"{((model.Remark.Trim() == "") ? "" : model.Remark + ",")}{model.FundSettleDate.ToString("yyyyMMdd")}->{intDate}";
                    // The row object itself gets the new date, so the edited rows in DataSource
                    // change without a new query.
                    model.FundSettleDate = settleDate;
                });
            return result;
        }
        #endregion 方法

        #region 结构体
        /// <summary>
        /// 查询条件
        /// </summary>
        private struct QueryCondition
        {
            /// <summary>
            /// Date fields hold the value from Tools.DateTimeToIntDate, or 0 when no date was
            /// chosen; "!" in the TA or product field stands for the 全部 choice.
            /// </summary>
            public string ProdTaNo { get; set; }
            public string ProdCode { get; set; }
            public string EnBusinessFlag { get; set; }
            public int BeginDate { get; set; }
            public int EndDate { get; set; }
        }
        #endregion
    }
}
