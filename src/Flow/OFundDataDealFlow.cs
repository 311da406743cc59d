/*
 * Lists pre-clearing rows for a chosen registrar, product and business type, and sends a
 * delayed-settlement deal for them, as one step of a settlement flow. OpenPlugin loads the
 * deployment version, the business type list, the registrar list and the node rules. Setting
 * ProdtaNo runs ProdtaChanged, which reloads the product codes for that registrar. Both commands
 * first pass DataVerification, which needs a finished flow and all three selections. Query and
 * SetCommand match a clearing node from the rules and run their requests on a worker. ClosedPlugin
 * clears every selection and list, leaving DataSource null until the next OpenPlugin.
 */
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.View;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel;
using PELVORIO.Wpf.Core.Threading;
using TORREBEX.WPF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Flow
{
    public class OFundDataDealFlow : FlowDetailDefault
    {
        /// <summary>
        /// Node rules loaded by OpenPlugin; Query and SetCommand pass them with the registrar
        /// number to pick a clearing node.
        /// </summary>
        private IList<PrdNodeRule> prdNodeRules;
        /// <summary>
        /// Deployment version found by OpenPlugin, empty until then and after ClosedPlugin;
        /// ProdtaChanged sends it with each product code query.
        /// </summary>
        private string versionNo = "";
        /// <summary>
        /// Counts registrar changes so that a slow product code query can tell whether a later
        /// change has replaced it.
        /// </summary>
        private int prodtaChanges;

        public OFundDataDealFlow(IBatch batch, StepInfo step) : base(batch, step) { }

        #region 属性

        private ObservableCollection<PrdPreClearModel> dataSource;
        public ObservableCollection<PrdPreClearModel> DataSource
        {
            get { return dataSource; }
            set { dataSource = value; OnPropertyChanged(nameof(DataSource)); }
        }

        private IList<ProdExchArgInfo> prodExchArgInfos;
        public IList<ProdExchArgInfo> ProdExchArgInfos
        {
            get { return prodExchArgInfos; }
            set { prodExchArgInfos = value; OnPropertyChanged(nameof(ProdExchArgInfos)); }
        }

        private List<KeyValue<int, string>> businessFlagList;
        public List<KeyValue<int, string>> BusinessFlagList
        {
            get { return businessFlagList; }
            set { businessFlagList = value; OnPropertyChanged(nameof(BusinessFlagList)); }
        }

        private ProdExchArgInfo prodtaNo;
        /// <summary>
        /// Every assignment, null included, reloads the product list through ProdtaChanged, after
        /// the change notice has gone out.
        /// </summary>
        public ProdExchArgInfo ProdtaNo
        {
            get { return prodtaNo; }
            set
            {
                prodtaNo = value;
                OnPropertyChanged(nameof(ProdtaNo));
                ProdtaChanged(value);
            }
        }

        private ObservableCollection<ProdCodeInfo> prodCodeList;
        public ObservableCollection<ProdCodeInfo> ProdCodeList
        {
            get { return prodCodeList; }
            set { prodCodeList = value; OnPropertyChanged(nameof(ProdCodeList)); }
        }

        private ProdCodeInfo prodCode;
        public ProdCodeInfo ProdCode
        {
            get { return prodCode; }
            set { prodCode = value; OnPropertyChanged(nameof(ProdCode)); }
        }

        private bool prodCodeRefresh;
        public bool ProdCodeRefresh
        {
            get { return prodCodeRefresh; }
            set { prodCodeRefresh = value; OnPropertyChanged(nameof(ProdCodeRefresh)); }
        }

        private KeyValue<int, string> businessFlag;
        public KeyValue<int, string> BusinessFlag
        {
            get { return businessFlag; }
            set { businessFlag = value; OnPropertyChanged(nameof(BusinessFlag)); }
        }

        private int affirmDate;
        public int AffirmDate
        {
            get { return affirmDate; }
            set { affirmDate = value; OnPropertyChanged(nameof(AffirmDate)); }
        }

        private int delayDate;
        public int DelayDate
        {
            get { return delayDate; }
            set { delayDate = value; OnPropertyChanged(nameof(DelayDate)); }
        }

        #endregion

        #region 界面绑定

        /// <summary>
        /// Each read builds a new RelayCommand; passing a null node lets Query match the node
        /// itself.
        /// </summary>
        public ICommand QueryCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (DataVerification())
                    {
                        Query(null);
                    }
                },null);
            }
        }

        public ICommand SetCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    if (DataVerification())
                    {
                        // DataVerification has already made sure ProdtaNo, ProdCode and
                        // BusinessFlag are not null, so the captions below can be built from them.
                        DelayPreClearDealViewModel viewmodel = new DelayPreClearDealViewModel
                        {
                            Title = "延迟交收处理",
                            ProdtaCN = $"{ProdtaNo.ProdtaNo} {ProdtaNo.ProdtaName}",
                            ProdCodeCN = $"{ProdCode.ProdCode} {ProdCode.ProdName}",
                            BusinessFlagCN = $"{BusinessFlag.Key} {BusinessFlag.Value}",
                            AffirmDate = AffirmDate,
                            DelayDate = DelayDate,
                        };
                        DelayPreClearDealView plugin = new DelayPreClearDealView
                        {
                            DataContext = viewmodel,
                        };

                        bool? result = plugin.ShowDialog();
                        // Only an explicit true from the dialog goes on; a false or null result
                        // leaves everything unchanged.
                        if (result != null && result.Value)
                        {
                            IsActive = true;
                            var availableNodes = SettleNode.AvailableNodes;
                            // The node is matched from the available nodes and the rules loaded in
                            // OpenPlugin, using the selected registrar; with no match nothing is
                            // sent, as in Query.
                            SettNode node = FlowDetailContext.MatchPrdNodeByTa(availableNodes,prdNodeRules, ProdtaNo.ProdtaNo);
                            if (node == null)
                            {
                                IsActive = false;
                                Tools.MessageBox($"未获取到有效的清算节点", MessageBoxEm.Info);
                                return;
                            }
                            // These values are copied into locals so that the worker lambda does
                            // not read the bound properties off the UI thread.
                            string prodtaNo = ProdtaNo.ProdtaNo, prodCode = ProdCode.ProdCode;
                            int flag = BusinessFlag.Key;

                            ITaskResult taskResult = await Task.Run(() =>
                             {
                                 // Dates and delay count come from the dialog view model, which
                                 // may have been edited, not from this step's AffirmDate and
                                 // DelayDate; registrar, product and business type are the
                                 // selection read above, before the worker runs.
                                 return DealPreClear(viewmodel.AffirmDate, viewmodel.DelayDate, prodtaNo, prodCode, flag, viewmodel.DelayDay, node.NodeId,MenuId);
                             });
                            IsActive = false;
                            if (taskResult.IsError)
                            {
                                Tools.MessageBox($"延迟交收处理失败，错误信息：{taskResult.ErrorInfo}", MessageBoxEm.Error);
                            }
                            // The rows are read again only while the step is open: ClosedPlugin
                            // may have run while the deal was sent.
                            else if (DataSource != null)
                            {
                                // The matched node is passed on, so the refresh lists rows for the
                                // same node the deal went to.
                                Query(node);
                            }
                        }
                    }
                },null);
            }
        }

        #endregion

        #region 查询

        /// <summary>
        /// 查询
        /// </summary>
        private async void Query(SettNode node)
        {
            // Only the QueryCommand path arrives with a null node; SetCommand passes the node it
            // already matched.
            if (node == null)
            {
                var availableNodes = SettleNode.AvailableNodes;
                node = FlowDetailContext.MatchPrdNodeByTa(availableNodes, prdNodeRules, ProdtaNo.ProdtaNo);
            }
            if (node != null)
            {
                IsActive = true;
                // The selections and the rows' collection are read once here, on the UI thread: a
                // registrar change or ClosedPlugin while the query runs leaves this query as it began.
                ProdExchArgInfo prodta = ProdtaNo;
                ProdCodeInfo prod = ProdCode;
                KeyValue<int, string> flag = BusinessFlag;
                var dataSource = DataSource;
                // The old rows are removed before either request runs, so on a failure the grid is
                // left empty.
                dataSource.Clear();

                //延迟
                var task1 = await Task.Run(() => {
                    // Action 1 gives the delayed rows, which QueryPreClear marks as IsPre.
                    return QueryByNode(node, 1, prodta, prod, flag);
                });
                if (task1.IsError)
                {
                    // If the delayed query fails, the action 0 query is not sent at all.
                    Tools.MessageBox($"查询失败，错误信息：{task1.ErrorInfo}", MessageBoxEm.Info);
                }
                else
                {
                    foreach (var item in task1.Result)
                    {
                        dataSource.Add(item);
                    }
                    //执行
                    var task2 = await Task.Run(() =>
                    {
                        // Action 0 rows are added after the delayed ones, so delayed rows always
                        // come first in the grid.
                        return QueryByNode(node, 0, prodta, prod, flag);
                    });
                    if (task2.IsError)
                    {
                        Tools.MessageBox($"查询失败，错误信息：{task2.ErrorInfo}", MessageBoxEm.Error);
                    }
                    else
                    {
                        foreach (var item in task2.Result)
                        {
                            dataSource.Add(item);
                        }
                    }
                }
                // Reached on success and on failure alike, so IsActive is set false again once
                // both steps have finished.
                IsActive = false;
            }
            else
            {
                Tools.MessageBox($"未获取到有效的清算节点", MessageBoxEm.Info);
            }
        }

        /// <summary>
        /// Ta变化
        /// </summary>
        /// <param name="prodta"></param>
        private async void ProdtaChanged(ProdExchArgInfo prodta)
        {
            // The old product selection and list are cleared at once, before the query, so no
            // product from the previous registrar stays selectable.
            ProdCode = null;
            ProdCodeList?.Clear();
            // Example: a change for registrar A takes number 1, and a change for B made before A's
            // query returns takes 2; A's query then sees 1 ≠ 2 and stops. ClosedPlugin's null
            // assignment also takes a number, so a query still running at close never adds to the
            // list.
            int change = ++prodtaChanges;
            // ProdCodeRefresh stays true while a product query for a non-null registrar is
            // running.
            ProdCodeRefresh = prodta != null;
            if (prodta != null)
            {
                var queryTask = await Task.Run(() =>
               {
                   return FlowDetailContext.QueryProdCode(MenuId, versionNo, prodta.ProdtaNo, "");
               });
                // A later registrar change has cleared the list and owns it now.
                if (change != prodtaChanges)
                {
                    return;
                }
                ProdCodeRefresh = false;
                if (queryTask.IsError)
                {
                    Tools.MessageBox(queryTask.ErrorInfo, MessageBoxEm.Error);
                }
                else
                {
                    foreach (var item in queryTask.Result)
                    {
                        ProdCodeList.Add(item);
                    }
                    // The first product in the list becomes the default selection; with an empty
                    // result ProdCode stays null.
                    ProdCode = ProdCodeList?.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// 预清算查询
        /// </summary>
        private ITaskResult<IList<PrdPreClearModel>> QueryByNode(SettNode prodNode,int actionIn, ProdExchArgInfo prodta, ProdCodeInfo prod, KeyValue<int, string> flag)
        {
            // Runs on a worker thread under Query; the outcome goes back in a TaskResult rather
            // than being shown here.
            ITaskResult<IList<PrdPreClearModel>> taskResult = new TaskResult<IList<PrdPreClearModel>>();

            IList<PrdPreClearModel> list;
            string errorMsg;
            // The registrar, product and business type are those that Query read when it began.
            if (QueryPreClear(actionIn, AffirmDate, DelayDate, prodta, prod, flag, prodNode.NodeId, MenuId, out list, out errorMsg))
            {
                taskResult.IsError = false;
                taskResult.Result = list;
            }
            else
            {
                taskResult.IsError = true;
                taskResult.ErrorInfo = errorMsg;
            }

            return taskResult;
        }

        /// <summary>
        /// 预清算查询
        /// </summary>
        /// <param name="affirmDate"></param>
        /// <param name="delayDate"></param>
        /// <param name="prodta"></param>
        /// <param name="prod"></param>
        /// <param name="flag"></param>
        /// <param name="nodeId"></param>
        /// <param name="menuId"></param>
        /// <param name="actionIn"></param>
        /// <returns></returns>
        private bool QueryPreClear(int actionIn, int affirmDate, int delayDate, ProdExchArgInfo prodta, ProdCodeInfo prod, KeyValue<int, string> flag, int nodeId, int menuId, out IList<PrdPreClearModel> list, out string errorMsg)
        {
            // If the callback never runs, the method returns false with a null list and an empty
            // message.
            bool result = false;
            IList<PrdPreClearModel> models = null;
            var msg = "";
            var queryRequest = new PrdPreClearQueryRequest
            {
                AffirmDate = affirmDate,
                SettleDate = delayDate,
                ActionIn = actionIn,
                ProdtaNo = prodta.ProdtaNo,
                ProdCode = prod.ProdCode,
                BusinessFlag = flag.Key,
                MenuId = menuId,
            };

            FlowDetailContext.CommandManager.PrdPreClearQueryCommand.ExecuteSync(queryRequest, res =>
            {
                result = !res.IsError;
                if (!res.IsError)
                {
                    models = new List<PrdPreClearModel>();
                    foreach (PrdPreClear item in res.Result)
                    {
                        PrdPreClearModel model = new PrdPreClearModel
                        {
                            AffirmDate = item.AffirmDate,
                            SettleDate = item.SettleDate,
                            ProdtaNo = item.ProdtaNo,
                            ProdtaName = prodta.ProdtaName,
                            ProdCode = item.ProdCode,
                            ProdName = prod.ProdName,
                            BusinessFlag = item.BusinessFlag,
                            BusinessFlagCN = flag.Value,
                            SumBalance = item.SumBalance,
                            Remark = item.Remark,
                            IsPre = actionIn == 1,
                            SettNodeId = nodeId,
                        };
                        models.Add(model);
                    }
                }
                else
                {
                    // The message and the error path are joined with no separator.
                    msg = res.ErrorMessage + res.ErrorPath;
                }
            });
            list = models;
            errorMsg = msg;
            return result;
        }

        #endregion

        #region 延迟交收处理 - 处理

        /// <summary>
        /// 处理
        /// </summary>
        private ITaskResult DealPreClear(int affirmDate, int settleDate, string prodtaNo, string prodCode, int flag, int delayDay,int nodeId,int menuId)
        {
            ITaskResult result = new TaskResult();

            var dealRequest = new PrdPreClearDealRequest
            {
                AffirmDate = affirmDate,
                SettleDate = settleDate,
                ProdtaNo = prodtaNo,
                ProdCode = prodCode,
                BusinessFlag = flag,
                DelayCount = delayDay,
                TargetSystemId = nodeId,
                MenuId = menuId,
            };
            FlowDetailContext.CommandManager.PrdPreClearDealCommand.ExecuteSync(dealRequest, res =>
            {
                // The callback fills the shared result; SetCommand reads IsError and ErrorInfo
                // after the task returns.
                result.IsError = res.IsError;
                if (res.IsError)
                {
                    result.ErrorInfo = res.ErrorMessage + res.ErrorPath;
                }
            });
            return result;
        }

        #endregion

        #region  数据校验

        /// <summary>
        /// 数据校验
        /// </summary>
        /// <returns></returns>
        private bool DataVerification()
        {
            // The checks run in a fixed order, and only the first one that fails is shown before
            // the method returns false.
            if (FlowStatus != FlowStatus.Finshed)
            {
                Tools.MessageBox("请在清算处理完成后进行延迟交收处理！", MessageBoxEm.Info);
                return false;
            }

            if (ProdtaNo == null)
            {
                Tools.MessageBox("请选择产品Ta！", MessageBoxEm.Info);
                return false;
            }

            if (ProdCode == null)
            {
                Tools.MessageBox("请选择产品代码！", MessageBoxEm.Info);
                return false;
            }

            if (BusinessFlag == null)
            {
                Tools.MessageBox("请选择业务标志！", MessageBoxEm.Info);
                return false;
            }

            return true;
        }

        #endregion

        #region 重置

        /// <summary>
        /// 重置
        /// </summary>
        protected override void ClosedPlugin()
        {
            // ProdCodeList is set to null before ProdtaNo, so the ProdtaChanged call that follows
            // clears nothing and only bumps the change counter.
            versionNo = "";
            ProdCode = null;
            ProdCodeList = null;
            ProdExchArgInfos = null;
            ProdtaNo = null;
            BusinessFlag = null;
            BusinessFlagList = null;
            // A null DataSource is what SetCommand and SettleFinshedHandlder check for to know the
            // step is closed.
            DataSource = null;
        }
        #endregion

        #region 覆盖重写
        /// <summary>
        /// Adds five step-list columns, numbered 1 to 5 by Ordinal.
        /// </summary>
        protected override void AddAppedColumns(ObservableCollection<AppendColumn> appendColumns)
        {
            AppendColumn append;
            append = new AppendColumn
            {
                Ordinal = 1,
                Header = "子流程",
                BindingField = "SubFlowName",
            };
            appendColumns.Add(append);

            // The duration shows the formatted ExecuteTimeStr but sorts on the raw ExecuteTime
            // value.
            append = new AppendColumn
            {
                Ordinal = 2,
                Header = "历时",
                BindingField = "ExecuteTimeStr",
                SortMemberPath = "ExecuteTime",
            };
            appendColumns.Add(append);

            // The progress and message columns have no BindingField; they are drawn by the cell
            // template named in CellTempKey and sorted by SortMemberPath.
            append = new AppendColumn
            {
                Ordinal = 3,
                Header = "进度",
                SortMemberPath = "SubFlowProgress",
                CellTempKey = "ProgressTemplate",
            };
            appendColumns.Add(append);

            append = new AppendColumn
            {
                Ordinal = 4,
                Header = "文件路径",
                BindingField = "SubFlowParam.FullPath",
            };
            appendColumns.Add(append);


            append = new AppendColumn
            {
                Ordinal = 5,
                Header = "子流程消息",
                SortMemberPath = "SubFlowFormatData",
                CellTempKey = "SubFlowInfoTemplate",
            };
            appendColumns.Add(append);
        }

        protected override bool OpenPlugin(out IList<Task<ITaskResult>> tasks,out Action<IList<Task<ITaskResult>>> taskCallBack)
        {
            // Both outputs are set to null, so no background tasks or callback are handed back to
            // the base class.
            tasks = null;
            taskCallBack = null;

            ProdCodeList = new ObservableCollection<ProdCodeInfo>();
            AffirmDate = 0;
            // The affirm date starts at 0, and the delay date starts at the current settlement
            // date.
            DelayDate = SettleDate.SettDate;
            DataSource = new ObservableCollection<PrdPreClearModel>();

            var bizRes = SettleDomainContext.QuerySettBusinDeploy(MenuId, '8');
            if (!bizRes.IsError)
            {
                if ((bizRes.Result?.Count??0) > 0)
                {
                    // Only the first deployment record's version is used; an error or an empty
                    // result leaves versionNo empty.
                    versionNo = bizRes.Result.First().VersionNo;
                }
            }
            if (!string.IsNullOrWhiteSpace(versionNo))
            {
                BusinessFlagList = FlowDetailContext.BusinessFlag;
                //获取基金Ta信息
                var prodCode = FlowDetailContext.ProdExchArgInfoQuery(versionNo, MenuId);
                if (prodCode.IsError)
                {
                    Tools.MessageBox(prodCode.ErrorInfo, MessageBoxEm.Error);
                    return false;
                }
                // Only a typed list result is stored; any other result shape leaves
                // ProdExchArgInfos null.
                if (prodCode is ITaskResult<IList<ProdExchArgInfo>> res)
                {
                    ProdExchArgInfos = res.Result;
                }
                //获取节点规则
                var ruleRes = FlowDetailContext.QueryPrdNodeRule(MenuId);
                if (ruleRes.IsError)
                {
                    Tools.MessageBox(ruleRes.ErrorInfo, MessageBoxEm.Error);
                    // A failed rule query makes OpenPlugin return false, as a failed registrar
                    // query does above.
                    return false;
                }
                prdNodeRules = ruleRes.Result;
            }
            else
            {
                // With no version, the lists and rules stay unset but the method still returns
                // true.
                Tools.MessageBox("未部署开基业务！", MessageBoxEm.Warning);
            }
            
            return true;
        }

        protected override void SettleFinshedHandlder()
        {
            Tools.MessageBox($"[{FlowName }]已完成，请做延迟交收处理。",MessageBoxEm.Info);
            // The Count check also covers a null DataSource, so nothing is cleared on a closed
            // step.
            if ((DataSource?.Count??0) > 0)
            {
                DataSource.Clear();
            }
        }

        #endregion

    }
}
