/*
 * Defines a stock reconciliation row and the page model that queries, shows and adjusts these
 * rows. StockCheckOperationModel plugs into the generic PrdCheckOperationModel base through
 * overrides. QueryMaxIndex and QueryIndex fetch index data filtered by the current selections,
 * QueryData turns a server result into StockCheckModel rows with display names resolved from
 * lookup lists, and Adjust sends an adjustment request for one row. AdjustCommand asks for
 * confirmation, awaits the base's AsyncAdjust and reports the outcome. SaveQueryCondition and
 * SetQueryCondition move the credit-type and check-status selections between a
 * PrdStockCheckCondition and the selection lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Model;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    /// <summary>
    /// Only IsAdjust and AdjustInfo raise change notifications. The other properties are plain and
    /// are filled by the initializer in QueryData.
    /// </summary>
    public class StockCheckModel : CheckedModel, ICheckAdjust
    {
        public int SettId { get; set; }

        public string FundAccount { get; set; }

        public string ProdAccount { get; set; }

        public string ProdtaNo { get; set; }

        public string ProdtaName { get; set; }

        public string ProdTypeAss { get; set; }

        public string ProdCode { get; set; }

        public string ProdName { get; set; }

        public double CurrentAmount { get; set; }

        public double BourseAmount { get; set; }

        public char SourceType { get; set; }

        public string Remark { get; set; }

        public int ProdfileType { get; set; }

        public string TransAccount { get; set; }

        public char DividendWay { get; set; }

        public string DividendWayCN { get; set; }

        public char DividendWayRemote { get; set; }

        public string DividendWayRemoteCN { get; set; }

        public double CorrectAmount { get; set; }

        public char CreditType { get; set; }

        public string CreditTypeCN { get; set; }

        public char DivCreditType { get; set; }

        public string DivCreditTypeCN { get; set; }

        public char TaType { get; set; }

        private bool? isAdjust;
        /// <summary>
        /// QueryData leaves this either true, when the server's AdjustFlag is 'x', or null.
        /// SelAllCommand uses the true value to leave already adjusted rows out of select-all.
        /// </summary>
        public bool? IsAdjust
        {
            get
            {
                return isAdjust;
            }
            set
            {
                isAdjust = value;
                OnPropertyChanged("IsAdjust");
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so a binding reads "" until a value is
        /// assigned.
        /// </summary>
        private string adjustInfo = "";
        public string AdjustInfo
        {
            get { return adjustInfo; }
            set
            {
                adjustInfo = value;
                this.OnPropertyChanged("AdjustInfo");
            }
        }

        /// <summary>
        /// The explicit interface member forwards to the inherited IsChecked, so code working
        /// through ICheckAdjust reads and writes the same flag and triggers the same notification.
        /// </summary>
        bool ICheckAdjust.IsChecked
        {
            get { return IsChecked; }
            set { IsChecked = value; }
        }
    }

    public class StockCheckOperationModel : PrdCheckOperationModel<StockCheckModel, PrdStockCheckCondition>
    {
        /// <summary>
        /// Filled once in the constructor from dictionary entry "41004". It is used to name both
        /// dividend-way columns in QueryData.
        /// </summary>
        private List<KeyValue<char, string>> divCreditTypeList;
        /// <summary>
        /// checkStatusList holds every check-status option. checkStatus holds the subset the user
        /// selected, which feeds the EnDivCreditType and EnCheckStatus filters.
        /// </summary>
        private List<KeyValue<char, string>> checkStatusList;
        private List<KeyValue<char, string>> checkStatus;

        /// <summary>
        /// CheckStatusList is assigned through its property, so the change notification fires. It
        /// must be set before any call to QueryData or SetQueryCondition, which read it.
        /// </summary>
        public StockCheckOperationModel(string versionNo, int menuId) : base(versionNo, menuId)
        {
            CheckStatusList = new List<KeyValue<char, string>>
            {
                new KeyValue<char, string>('0', "平"),
                new KeyValue<char, string>('1', "不平")
            };

            divCreditTypeList = GetDivCreditType();
        }

        /// <summary>
        /// Builds one pair per dictionary entry, with only the first character of SubEntry as the
        /// key and DictPrompt as the value. A SubEntry of "1" therefore gives key '1'. A null or
        /// empty dictionary result yields an empty list, not null.
        /// </summary>
        private List<KeyValue<char, string>> GetDivCreditType()
        {
            var result = new List<KeyValue<char, string>>();

            var dicDatas = PELVORIO.Framework.PelvorioContext.UfcDic
                   .GetSysDictionaryByDictEntry("41004");
            if (dicDatas?.Count > 0)
            {
                foreach (var data in dicDatas)
                {
                    KeyValue<char, string> kv = new KeyValue<char, string>(data.SubEntry[0], data.DictPrompt);
                    result.Add(kv);
                }
            }

            return result;
        }

        public List<KeyValue<char, string>> CheckStatusList
        {
            get { return checkStatusList; }
            set
            {
                checkStatusList = value;
                OnPropertyChanged("CheckStatusList");
            }
        }

        /// <summary>
        /// A null selection is sent as an empty filter string by QueryIndex and SaveQueryCondition.
        /// </summary>
        public List<KeyValue<char, string>> CheckStatus
        {
            get { return checkStatus; }
            set
            {
                checkStatus = value;
                OnPropertyChanged("CheckStatus");
            }
        }

        /// <summary>
        /// A new RelayCommand is created on every get. The loading flag is set first and cleared at
        /// the end of the lambda, on the paths where nothing is checked, where the user declines,
        /// and after the adjustment result is shown.
        /// </summary>
        public System.Windows.Input.ICommand AdjustCommand
        {
            get
            {
                return new TORREBEX.WPF.Core.RelayCommand(async () =>
                {
                    PageManager.IsNowLoading = true;
                    var checkedItems = DataSource.AsParallel().Where(i => i.IsChecked);
                    if (checkedItems != null && checkedItems.Count() > 0)
                    {
                        // isSingle is true when at least one checked row has CreditType '2'. In
                        // that case an extra warning line is appended to the confirmation text.
                        // Otherwise the format argument is "".
                        bool isSingle = checkedItems.Where(i => i.CreditType == '2').Count() > 0;
                        if (TORREBEX.WPF.Controls.HsMessageBox.Show(System.Windows.Application.Current.MainWindow, string.Format("是否确认调账？{0}", isSingle?"\n\n存在柜台单边，请检查是否为增量对账。":""), "提示", System.Windows.MessageBoxButton.YesNo,
                            System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Yes) == System.Windows.MessageBoxResult.Yes)
                        {
                            // Only the returned result's IsError, ErrorLevel and ErrorInfo are
                            // read here to choose the message and icon.
                            var res = await AsyncAdjust();
                            if (res.IsError)
                            {
                                MessageBoxEm type = MessageBoxEm.Unknown;
                                if (res.ErrorLevel == ErrorLevel.Warning)
                                {
                                    type = MessageBoxEm.Warn;
                                }
                                else if (res.ErrorLevel == ErrorLevel.Error)
                                {
                                    // An Error level is shown with the Error icon and any other
                                    // level with Unknown; only Warning gets Warn.
                                    type = MessageBoxEm.Error;
                                }

                                Tools.MessageBox(res.ErrorInfo, type, System.Windows.MessageBoxButton.OK);
                                
                            }
                            else
                            {
                                Tools.MessageBox("调账成功！", MessageBoxEm.Information, System.Windows.MessageBoxButton.OK);
                            }
                        }
                    }
                    else
                    {
                        Tools.MessageBox("未勾选记录", MessageBoxEm.Warn, System.Windows.MessageBoxButton.OK);
                    }
                    PageManager.IsNowLoading = false;
                });
            }
        }

        /// <summary>
        /// Sets IsChecked to the command parameter on every row whose IsAdjust is not true, so
        /// adjusted rows keep their current check state. A null DataSource makes this a no-op.
        /// </summary>
        public System.Windows.Input.ICommand SelAllCommand
        {
            get
            {
                return new TORREBEX.WPF.Core.RelayCommand<bool>((isChecked) =>
                {
                    if (DataSource != null)
                    {
                        foreach (var item in DataSource)
                        {
                            if (item.IsAdjust != true)
                            {
                                item.IsChecked = isChecked;
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// result is returned right after ExecuteSync, so it holds data only if the callback has
        /// run by then. On error, Result stays unset and ErrorInfo is filled instead.
        /// </summary>
        protected override ITaskResult<IList<StockCheckModel>> QueryData(
            object sender, int nodeId, byte[] clob)
        {
            ITaskResult<IList<StockCheckModel>> result = new TaskResult<IList<StockCheckModel>>();
            FlowDetailContext.CommandManager.PrdStockCheckQueryCommand
                .ExecuteSync(new Sdk.Request.PrdStockCheckRequest
                {
                    MenuId = menuId,
                    TargetSystemId = nodeId,
                    SettleClob = clob
                }, res =>
                {
                    result.IsError = res.IsError;
                    if (!res.IsError)
                    {
                        result.Result = new List<StockCheckModel>();
                        foreach (var item in res.Result)
                        {
                            // SettId records nodeId so that Adjust can later send the row back to
                            // the same target system as TargetSystemId.
                            StockCheckModel model = new StockCheckModel
                            {
                                SettId = nodeId,
                                FundAccount = item.FundAccount,
                                ProdAccount = item.ProdAccount,
                                ProdtaNo = item.ProdtaNo,
                                ProdTypeAss = item.ProdTypeAss,
                                ProdCode = item.ProdCode,
                                CurrentAmount = item.CurrentAmount,
                                BourseAmount = item.BourseAmount,
                                SourceType = item.SourceType,
                                Remark = item.Remark,
                                ProdfileType = item.ProdfileType,
                                TransAccount = item.TransAccount,
                                CorrectAmount = item.CorrectAmount,
                                DividendWay = item.DividendWay,
                                DividendWayRemote = item.DividendWayRemote,
                                DivCreditType = item.DivCreditType,
                                CreditType = item.CreditType,
                                TaType = item.TaType,
                                IsAdjust = item.AdjustFlag == 'x'
                            };
                            // Turns false into null, so a row's IsAdjust is only ever true or null
                            // after loading.
                            if (model.IsAdjust!=true)
                            {
                                model.IsAdjust = null; ;
                            }
                            // Each display name falls back to the raw code when no lookup entry
                            // matches. For example, a ProdtaNo of "A1" that is absent from
                            // ProdtaNoList gives a ProdtaName of "A1". A null tempProdCodeList
                            // falls back the same way.
                            var items = ProdtaNoList.FirstOrDefault(i => i.ProdtaNo == item.ProdtaNo);
                            model.ProdtaName = items?.ProdtaName ?? item.ProdtaNo;
                            var creditTypeItem=CreditTypeList.FirstOrDefault(i => i.Key == item.CreditType);
                            model.CreditTypeCN = creditTypeItem?.Value ?? item.CreditType.ToString();
                            var prodCodeItem = tempProdCodeList?.FirstOrDefault(i => i.ProdCode == item.ProdCode);
                            model.ProdName = prodCodeItem?.ProdName ?? item.ProdCode.ToString();

                            // DividendWay and DividendWayRemote are both resolved against the same
                            // dictionary list built in GetDivCreditType.
                            var dividendWayItem = divCreditTypeList?.FirstOrDefault(i => i.Key == item.DividendWay);
                            model.DividendWayCN = dividendWayItem?.Value ?? item.DividendWay.ToString();
                            var dividendWayRemoteItem = divCreditTypeList?.FirstOrDefault(i => i.Key == item.DividendWayRemote);
                            model.DividendWayRemoteCN = dividendWayRemoteItem?.Value ?? item.DividendWayRemote.ToString();

                            // DivCreditTypeCN is resolved against CheckStatusList. Keys '0' and
                            // '1' get the two status labels, and any other character is shown as
                            // itself.
                            var divCreditTypeItem = CheckStatusList?.FirstOrDefault(i => i.Key == item.DivCreditType);
                            model.DivCreditTypeCN = divCreditTypeItem?.Value ?? item.DivCreditType.ToString();

                            result.Result.Add(model);
                        }
                    }
                    else
                    {
                        // Joins the server message and error path with a single space, the same
                        // format used by the other queries.
                        result.ErrorInfo = string.Format("{0} {1}", res.ErrorMessage, res.ErrorPath);
                    }
                });
            return result;
        }

        /// <summary>
        /// Builds the filter from the current selections and asks the server for index data between
        /// beginIndex and endIndex. Null credit-type or check-status selections become empty
        /// strings.
        /// </summary>
        protected override ITaskResult<IList<int>> QueryIndex(
            object sender, int nodeId, int beginIndex, int endIndex)
        {
            ITaskResult<IList<int>> result = new TaskResult<IList<int>>();
            var enAllowFlag = CreditTypes == null ? "" : CreditTypes.GetSplitStr("Key", ',');
            var enDivCreditType = CheckStatus == null ? "" : CheckStatus.GetSplitStr("Key", ',');
            // "!" is sent when no product TA or product code is selected.
            string prodta = (this.ProdtaNo?.ProdtaNo) ?? "!";
            string prodCode = (this.ProdCode?.ProdCode) ?? "!";
            FlowDetailContext.CommandManager.PrdStockCheckIndexQueryCommand
                .ExecuteSync(new Sdk.Request.PrdStockCheckIndexRequest
                {
                    ProdtaNo = prodta,
                    ProdCode = prodCode,
                    EnAllowFlag = enAllowFlag,
                    EnDivCreditType = enDivCreditType,
                    MenuId = menuId,
                    TargetSystemId = nodeId,
                    BeginIndex = beginIndex,
                    EndIndex = endIndex
                }, res =>
                {
                    result.IsError = res.IsError;
                    if (!res.IsError)
                    {
                        result.Result = res.Result;
                    }
                    else
                    {
                        result.ErrorInfo = string.Format("{0} {1}", res.ErrorMessage, res.ErrorPath);
                    }
                });
            return result;
        }

        /// <summary>
        /// Takes no filters, only the menu and target system. On error, Result keeps its default
        /// and ErrorInfo holds the message and path.
        /// </summary>
        protected override ITaskResult<int> QueryMaxIndex(object sender, int nodeId)
        {
            ITaskResult<int> result = new TaskResult<int>();
            FlowDetailContext.CommandManager.PrdStockCheckMaxIndexQueryCommand
                .ExecuteSync(new Sdk.Request.PrdStockCheckMaxIndexRequest
                {
                    MenuId = menuId,
                    TargetSystemId = nodeId
                }, res =>
                {
                    result.IsError = res.IsError;
                    if (!res.IsError)
                    {
                        result.Result = res.Result;
                    }
                    else
                    {
                        result.ErrorInfo = string.Format("{0} {1}", res.ErrorMessage, res.ErrorPath);
                    }
                });
            return result;
        }

        /// <summary>
        /// A row with TaType '2' is rejected immediately with an error result, and no request is
        /// sent. For other rows, one adjustment request is sent, carrying the row's identifiers and
        /// the SettId stored by QueryData.
        /// </summary>
        protected override ITaskResult Adjust(StockCheckModel model)
        {
            ITaskResult result = new TaskResult();
            if (model.TaType == '2')
            {
                result.IsError = true;
                result.ErrorInfo = "银行理财不允许调账";
                return result;
            }

            FlowDetailContext.CommandManager.PrdStockAdjustCommand.
                ExecuteSync(new Sdk.Request.PrdStockAdjustRequest
                {
                    ProdtaNo = model.ProdtaNo,
                    ProdCode = model.ProdCode,
                    FundAccount = model.FundAccount,
                    TransAccount=model.TransAccount,
                    TargetSystemId = model.SettId,
                    MenuId = menuId
                }, res => {
                    result.IsError = res.IsError;
                    if (res.IsError)
                    {
                        result.ErrorInfo = string.Format("{0} {1}", res.ErrorMessage, res.ErrorPath);
                    }
                });
            return result;
        }

        /// <summary>
        /// Runs the base save first, then writes the check-status selection into EnCheckStatus,
        /// with "" when nothing is selected.
        /// </summary>
        protected override void SaveQueryCondition(PrdStockCheckCondition model)
        {
            base.SaveQueryCondition(model);
            model.EnCheckStatus = CheckStatus == null ? "" : CheckStatus.GetSplitStr("Key", ',');
        }

        /// <summary>
        /// A blank EnAllowFlag is replaced with "1,3" and written back into the model. Both
        /// selection lists are then rebuilt from the model's key strings before the base method
        /// runs. A null model skips this step but is still passed to the base.
        /// </summary>
        protected override void SetQueryCondition(PrdStockCheckCondition model)
        {

            if (model != null)
            {
                if (string.IsNullOrWhiteSpace(model.EnAllowFlag))
                {
                    model.EnAllowFlag = "1,3";
                }

                List<KeyValue<char, string>> temps;
                this.CreditTypeList.GetSplitList(model.EnAllowFlag, "Key", out temps, ',');
                CreditTypes = temps;

                List<KeyValue<char, string>> temps2;
                this.CheckStatusList.GetSplitList(model.EnCheckStatus, "Key", out temps2, ',');
                CheckStatus = temps2; 
            }
            base.SetQueryCondition(model);
        }
    }
}
