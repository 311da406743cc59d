/*
 * Provides the view-model bases for paged check screens. The generic base hands its abstract data,
 * index-range and max-index queries to a UftPageManager as callbacks, runs queries over the
 * settlement nodes a subclass picks, and adjusts the checked rows. The two-parameter layer keeps
 * one condition object: on Init it copies the condition onto the screen, and before each query it
 * copies the screen choices back. PrdCheckOperationModel adds product set and product selectors,
 * where "!" marks an unfiltered choice. Setting ProdtaNo reloads the product list in the
 * background, and ProdCodeRefresh stays raised while that load runs so SetQueryCondition can wait
 * for it.
 */
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using PELVORIO.Wpf.Core.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Serialization;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    /// <summary>
    /// Base view-model for a paged check screen; subclasses supply the four queries, the node
    /// choice and the adjustment of one row.
    /// </summary>
    public abstract class CheckOperationModelByPage<T> : BaseNotifyPropertyChanged where T : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 调整接口，由继承的类去扩展
        /// </summary>
        /// <param name="model"></param>
        protected abstract ITaskResult Adjust(T model);

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="nodeId"></param>
        /// <param name="clob"></param>
        /// <returns></returns>
        protected abstract ITaskResult<IList<T>> QueryData(object sender, int nodeId, byte[] clob);

        /// <summary>
        /// 查询一段时间内的数据，这段时间内的数据库索引连续
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="nodeId"></param>
        /// <param name="beginIndex">开始索引</param>
        /// <param name="endIndex">结束索引</param>
        /// <returns></returns>
        protected abstract ITaskResult<IList<int>> QueryIndex(object sender, int nodeId, int beginIndex, int endIndex);

        /// <summary>
        /// 查询数据库中的最大索引
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        protected abstract ITaskResult<int> QueryMaxIndex(object sender, int nodeId);

        /// <summary>
        /// 准备要查询清算节点，由继承的类去扩展
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerable<SettNode> PrepareSettNode();

        /// <summary>
        /// Only delegates are bound here, not calls, so the subclass overrides are what the page
        /// manager later invokes.
        /// </summary>
        public CheckOperationModelByPage()
        {
            PageManager = new UftPageManager<T>()
            {
                QueryData = QueryData,
                QueryIndex = QueryIndex,
                QueryMaxIndex = QueryMaxIndex
            };
        }

        public IEnumerable<T> DataSource
        {
            get
            {
                return PageManager?.DataSource;
            }
        }

        /// <summary>
        /// 分页管理
        /// </summary>
        public UftPageManager<T> PageManager
        {
            get;
        }

        /// <summary>
        /// 异步查询
        /// </summary>
        /// <returns></returns>
        public async Task<ITaskResult> AsyncQuery()
        {
            // PrepareSettNode is evaluated on the calling thread before the page manager starts
            // querying.
            return await PageManager.Query(PrepareSettNode());
        }

        /// <summary>
        /// 异步调整
        /// </summary>
        /// <returns></returns>
        public async Task<ITaskResult> AsyncAdjust()
        {
            // Adjustment works only for row types that implement ICheckAdjust; any other T falls
            // through to the throw at the end.
            if (typeof(ICheckAdjust).IsAssignableFrom(typeof(T)))
            {
                ITaskResult result = new TaskResult();
                // An empty or missing data source is reported as a warning result, not an
                // exception.
                if (DataSource == null || DataSource.Count() == 0)
                {
                    result.IsError = true;
                    result.ErrorInfo = "记录为空";
                    result.ErrorLevel = ErrorLevel.Warn;
                }
                else
                {
                    // The query is lazy, so it is evaluated once by the count below and again by
                    // the loop inside the task.
                    var list = DataSource.OfType<ICheckAdjust>().AsParallel().Where(i => i.IsChecked);
                    if (list?.Count() > 0)
                    {
                        // The adjustments run on a pool thread, one row at a time, so the caller
                        // stays free while each Adjust call completes.
                        var tr = await Task.Run(() =>
                            {
                                ITaskResult re = new TaskResult();
                                foreach (var item in list)
                                {
                                    // Rows already adjusted are skipped; a null IsAdjust counts as
                                    // not yet adjusted.
                                    if (!(item.IsAdjust ?? false))
                                    {
                                        var itr = Adjust((T)item);
                                        // A failed row gets IsAdjust false and stays checked, so
                                        // the next AsyncAdjust tries it again; a successful row is
                                        // unchecked.
                                        item.IsAdjust = !itr.IsError;
                                        if (itr.IsError)
                                        {
                                            item.AdjustInfo = itr.ErrorInfo;
                                            re.IsError = true;
                                            // Messages pile up with a blank line after each; two
                                            // failures "A" and "B" give "A\n\nB\n\n".
                                            re.ErrorInfo = $"{re.ErrorInfo}{itr.ErrorInfo}\n\n";
                                        }
                                        else
                                        {
                                            item.IsChecked = false;
                                            item.AdjustInfo = "调账成功";
                                        }
                                    }
                                }
                                return re;
                            });
                        // Only the error flag and text are copied from the task; the outer result
                        // keeps its own error level.
                        result.IsError = tr.IsError;
                        result.ErrorInfo = tr.ErrorInfo;
                    }
                    else
                    {
                        result.IsError = true;
                        result.ErrorInfo = "未勾选记录";
                        result.ErrorLevel = ErrorLevel.Warn;
                    }
                }
                return result;
            }
            // Reached only when T does not implement ICheckAdjust.
            throw new NotSupportedException($"类型{typeof(T).ToString()}不支持调账,请实现{typeof(ICheckAdjust).ToString()}接口");
        }
    }

    /// <summary>
    /// 包含查询条件类的操作界面基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="Z"></typeparam>
    public abstract class CheckOperationModelByPage<T, Z> : CheckOperationModelByPage<T>
        where T : System.ComponentModel.INotifyPropertyChanged
        where Z : class
    {
        /// <summary>
        /// Stays null until Init is called, and is then the same object that SaveQueryCondition
        /// writes into.
        /// </summary>
        private Z condition;

        /// <summary>
        /// 保存查询条件
        /// </summary>
        protected abstract void SaveQueryCondition(Z condition);

        /// <summary>
        /// 设置查询条件
        /// </summary>
        /// <param name="condition"></param>
        protected abstract void SetQueryCondition(Z condition);

        public CheckOperationModelByPage() : base()
        {
        }

        /// <summary>
        /// 异步查询
        /// </summary>
        /// <returns></returns>
        public async new Task<ITaskResult> AsyncQuery()
        {
            // Saving first matters: it records the screen choices and lets a subclass take
            // snapshots for the query. The method hides the base method rather than overriding it,
            // so a call through a base-typed reference skips this step.
            SaveQueryCondition(condition);
            return await PageManager.Query(PrepareSettNode());
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="condition"></param>
        public void Init(Z condition)
        {
            // The reference is kept, not copied, so later saves update the caller's object.
            this.condition = condition;
            SetQueryCondition(condition);
        }
    }

    /// <summary>
    /// Query condition saved as XML, with one attribute for each property.
    /// </summary>
    public class PrdCheckCondition
    {
        /// <summary>
        /// 产品账套
        /// </summary>
        [XmlAttribute("ProdtaNo")]
        public string ProdtaNo { get; set; }

        /// <summary>
        /// 产品代码
        /// </summary>
        [XmlAttribute("ProdCode")]
        public string ProdCode { get; set; }

        /// <summary>
        /// 资金模式
        /// </summary>
        [XmlAttribute("EnAllowFlag")]
        public string EnAllowFlag { get; set; }
    }

    /// <summary>
    /// Adds the order status filter to the product condition.
    /// </summary>
    public class PrdStockCheckCondition : PrdCheckCondition
    {
        /// <summary>
        /// 订单状态
        /// </summary>
        [XmlAttribute("EnCheckStatus")]
        public string EnCheckStatus { get; set; }
    }

    /// <summary>
    /// 基础的查询界面类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="Z"></typeparam>
    public abstract class PrdCheckOperationModel<T, Z> : CheckOperationModelByPage<T, Z>
        where T : System.ComponentModel.INotifyPropertyChanged
        where Z : PrdCheckCondition
    {
        private string versionNo;
        /// <summary>
        /// Generation counter: each product set change takes a new number, and a background load
        /// whose number is stale drops its result.
        /// </summary>
        private int prodtaChanges;
        protected int menuId;
        /// <summary>
        /// Copy of the product list taken at query time, used by subclasses to turn product codes
        /// into names.
        /// </summary>
        protected IList<ProdCodeInfo> tempProdCodeList;

        private IEnumerable<ProdExchArgInfo> prodtaNoList;
        /// <summary>
        /// 产品账套集合
        /// </summary>
        public IEnumerable<ProdExchArgInfo> ProdtaNoList
        {
            get
            {
                return prodtaNoList;
            }
            set
            {
                prodtaNoList = value;
                OnPropertyChanged("ProdtaNoList");
            }
        }

        private ProdExchArgInfo prodtaNo;
        /// <summary>
        /// 产品账套
        /// </summary>
        public ProdExchArgInfo ProdtaNo
        {
            get
            {
                return prodtaNo;
            }
            set
            {
                prodtaNo = value;
                OnPropertyChanged("ProdtaNo");
                // Every assignment reloads the product list, even when the value is the same.
                // ProdtaChanged is async void, so the setter returns before the load finishes.
                ProdtaChanged(value);
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<ProdCodeInfo> prodCodeList;
        /// <summary>
        /// 产品集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ProdCodeInfo> ProdCodeList
        {
            get
            {
                return prodCodeList;
            }
            set
            {
                prodCodeList = value;
                OnPropertyChanged("ProdCodeList");
            }
        }

        private ProdCodeInfo prodCode;
        /// <summary>
        /// 产品
        /// </summary>
        public ProdCodeInfo ProdCode
        {
            get
            {
                return prodCode;
            }
            set
            {
                prodCode = value;
                OnPropertyChanged("ProdCode");
            }
        }

        private bool prodCodeRefresh;
        /// <summary>
        /// 产品集合刷新标记
        /// </summary>
        public bool ProdCodeRefresh
        {
            get
            {
                return prodCodeRefresh;
            }
            set
            {
                prodCodeRefresh = value;
                OnPropertyChanged("ProdCodeRefresh");
            }
        }

        private List<KeyValue<char, string>> creditTypeList;
        /// <summary>
        /// 资金模式集合
        /// </summary>
        public List<KeyValue<char, string>> CreditTypeList
        {
            get
            {
                return creditTypeList;
            }
            set
            {
                creditTypeList = value;
                OnPropertyChanged("CreditTypeList");
            }
        }

        private List<KeyValue<char, string>> creditTypes;
        /// <summary>
        /// 资金模式
        /// </summary>
        public List<KeyValue<char, string>> CreditTypes
        {
            get
            {
                return creditTypes;
            }
            set
            {
                creditTypes = value;
                OnPropertyChanged("CreditTypes");
            }
        }

        /// <summary>
        /// 产品定制规则
        /// </summary>
        public IList<PrdNodeRule> PrdNodeRules
        {
            get; set;
        }

        public PrdCheckOperationModel(string versionNo, int menuId) : base()
        {
            this.versionNo = versionNo;
            this.menuId = menuId;
            ProdCodeList = new System.Collections.ObjectModel.ObservableCollection<ProdCodeInfo>();
            CreditTypes = new List<KeyValue<char, string>>();
            // The screen starts out not loading; QueryCommand raises the flag only for the length
            // of a query.
            PageManager.IsNowLoading = false;
        }

        /// <summary>
        /// 查询
        /// </summary>
        public ICommand QueryCommand
        {
            get
            {
                // A new command is created on each read of the property.
                return new TORREBEX.WPF.Core.RelayCommand(
                    async () =>
                    {
                        PageManager.IsNowLoading = true;
                        // This binds to the two-parameter AsyncQuery, so the screen choices are
                        // saved before paging starts.
                        var tr = await AsyncQuery();
                        if (tr.IsError)
                        {
                            //提示
                            Tools.MessageBox(tr.ErrorInfo, MessageBoxEm.Error, System.Windows.MessageBoxButton.OK);
                        }
                        // The flag is cleared after the query whether it failed or not.
                        PageManager.IsNowLoading = false;
                    });
            }
        }

        /// <summary>
        /// 清算节点
        /// </summary>
        public ISettleNode SettleNode { get; set; }

        /// <summary>
        /// 准备查询的清算节点
        /// 根据产品账套、产品代码匹配可用节点
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<SettNode> PrepareSettNode()
        {
            // A missing selection is treated the same as the "!" all entry.
            string ta = ProdtaNo?.ProdtaNo ?? "!", prod = ProdCode?.ProdCode ?? "!";
            // With neither a set nor a product chosen, every available node is queried.
            if (ta == "!" && prod == "!")
            {
                return SettleNode.AvailableNodes;
            }
            else
            {
                // A chosen product decides the set: with set "!" and a product whose ProdTaNo is
                // "T1", the node is matched on "T1".
                if (prod != "!")
                {
                    ta = ProdCode.ProdTaNo;
                }
                // Exactly one node is returned, whatever the match yields.
                var node = FlowDetailContext.MatchPrdNodeByTa(SettleNode.AvailableNodes, PrdNodeRules, ta);
                return new SettNode[] { node };
            }
        }

        /// <summary>
        /// 设置查询条件到界面显示
        /// </summary>
        /// <param name="model"></param>
        protected async override void SetQueryCondition(Z model)
        {
            // Being async void, this returns to Init before the product is selected; the product
            // is chosen only after the set's reload ends.
            if (model != null)
            {
                //设置产品账套和产品集合显示查询条件
                string tempTa = string.IsNullOrWhiteSpace(model.ProdtaNo) ? "!" : model.ProdtaNo;
                // Assigning the set clears ProdCode and starts a reload; if no set matches,
                // ProdtaNo becomes null and no reload is started.
                ProdtaNo = ProdtaNoList.FirstOrDefault(i => i.ProdtaNo == tempTa);
                // ProdtaChanged raises the flag before its first await, so this loop does see it,
                // and polls every 100 ms until the load lowers it.
                while (ProdCodeRefresh)
                {
                    await Task.Delay(100);
                }
                string prod = string.IsNullOrWhiteSpace(model.ProdCode) ? "!" : model.ProdCode;
                // This runs after the reload picked the "!" entry and replaces that choice; if
                // nothing matches, ProdCode is null.
                ProdCode = ProdCodeList.FirstOrDefault(i => i.ProdCode == prod);
            }
        }

        /// <summary>
        /// 保存已经查询的条件
        /// </summary>
        /// <param name="model"></param>
        protected override void SaveQueryCondition(Z model)
        {
            // The snapshot is taken even when there is no condition object to fill.
            tempProdCodeList = ProdCodeList.ToList();
            if (model != null)
            {
                // A null selection is stored as "!", the same value the selectors use for all.
                model.ProdtaNo = ProdtaNo?.ProdtaNo ?? "!";
                model.ProdCode = ProdCode?.ProdCode ?? "!";
                // The flag is built from the Key of each selected credit type, joined with ',',
                // the form that subclasses read back in SetQueryCondition.
                model.EnAllowFlag = Tools.GetSplitStr<KeyValue<char, string>>(CreditTypes, "Key", ',');
            }
        }

        /// <summary>
        /// 产品账套改变
        /// </summary>
        /// <param name="prodta">变化的产品账套</param>
        private async void ProdtaChanged(ProdExchArgInfo prodta)
        {
            // Selection and list are emptied at once, so products of the previous set are never
            // shown against the new set.
            ProdCode = null;
            ProdCodeList?.Clear();
            // This number is taken before the await so it can be compared with the counter
            // afterwards.
            int change = ++prodtaChanges;
            // The flag is raised only when a set is chosen; clearing the set leaves an empty list
            // with the flag down.
            ProdCodeRefresh = prodta != null;
            if (prodta != null)
            {
                //查询产品集合
                var result = await Task.Run(() =>
                    {
                        // The "!" set is sent as an empty string to the product query.
                        string ta = prodta.ProdtaNo == "!" ? string.Empty : prodta.ProdtaNo;
                        return FlowDetailContext.QueryProdCode(menuId, versionNo, ta, string.Empty);
                    });
                // A later change of set has cleared the list and owns it, and the refresh flag, now.
                if (change != prodtaChanges)
                {
                    return;
                }
                if (result.IsError)
                {
                    Tools.MessageBox(result.ErrorInfo, MessageBoxEm.Error, System.Windows.MessageBoxButton.OK);
                }
                else
                {
                    // The leading "!" entry, named "全部", is the one that PrepareSettNode treats as
                    // no product chosen.
                    ProdCodeList.Add(new ProdCodeInfo()
                    {
                        ProdCode = "!",
                        ProdName = "全部"
                    });
                    foreach (var item in result.Result)
                    {
                        ProdCodeList.Add(item);
                    }
                    // After a load, the default selection is the "!" all entry.
                    ProdCode = ProdCodeList?.FirstOrDefault();
                }
                // The flag drops after both success and error, which releases the wait in
                // SetQueryCondition.
                ProdCodeRefresh = false;
            }
        }
    }
}
