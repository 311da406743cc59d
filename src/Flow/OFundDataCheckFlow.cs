/*
 * Sets up a settle-flow detail page that checks open-fund stock and fund data. OpenPlugin first
 * looks up the open-fund deployment version, and every later step depends on it. It then loads
 * exchange arguments, node rules and the saved query conditions, and uses them to build and
 * initialise the stock and fund check models. ClosedPlugin writes the query conditions back to the
 * same XML file through SaveQueryCondition and then clears both models, so open and close must
 * come in pairs.
 */
using PELVORIO.Framework;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Const;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Flow
{
    /// <summary>
    /// 开基数据检查日志
    /// </summary>
    public class OFundDataCheckFlow : FlowDetailDefault
    {
        /// <summary>
        /// 产品查询缓存
        /// </summary>
        private PrdQueryCondition prdQueryCondition;

        /// <summary>
        /// This path is shared by OpenPlugin, which reads it, and SaveQueryCondition, which writes
        /// it, so the conditions persist from one session to the next.
        /// </summary>
        private readonly string filePath = Consts.OPERATOR_CONFIG_PATH + "OFundConditionInfo.xml";

        /// <summary>
        /// 版本号
        /// </summary>
        private string versionNo = "";


        /// <summary>
        /// 股票控制
        /// </summary>
        private StockCheckOperationModel stockCheckOperation;

        /// <summary>
        /// 资金控制
        /// </summary>
        private FundCheckOperationModel fundCheckOperation;

        /// <summary>
        /// Nothing is set up here; all the state is built in OpenPlugin.
        /// </summary>
        public OFundDataCheckFlow(IBatch batch, StepInfo step) : base(batch, step)
        {
        }
        /// <summary>
        /// 股票检查操作
        /// </summary>
        public StockCheckOperationModel StockCheckOperation
        {
            get { return stockCheckOperation; }
            set
            {
                stockCheckOperation = value;
                // Raising the notification lets bound views pick up the new model, including the
                // null that ClosedPlugin assigns.
                this.OnPropertyChanged("StockCheckOperation");
            }
        }


        /// <summary>
        /// 资金检查操作
        /// </summary>
        public FundCheckOperationModel FundCheckOperation
        {
            get { return fundCheckOperation; }
            set
            {
                fundCheckOperation = value;
                this.OnPropertyChanged("FundCheckOperation");
            }
        }
        /// <summary>
        /// Runs synchronously and returns false only when a query fails; a missing deployment still
        /// returns true, with the models left unset.
        /// </summary>
        protected override bool OpenPlugin(out IList<Task<ITaskResult>> tasks, out Action<IList<Task<ITaskResult>>> taskCallBack)
        {
            // No background tasks or callback are used, so the base class has nothing to await.
            tasks = null;
            taskCallBack = null;
            //默认开基业务版本号.
            var taskResult = SettleDomainContext.QuerySettBusinDeploy(this.MenuId, DeptTypeEm.O);
            if (!taskResult.IsError)
            {
                // Only the first deployment record counts; with two records whose versions are "A"
                // and "B", versionNo becomes "A". A failed query leaves versionNo empty.
                if (taskResult.Result?.Count > 0)
                {
                    this.versionNo = taskResult.Result.First().VersionNo;
                }
            }
            // An empty or whitespace version means open funds are not deployed, so the else branch
            // shows a notice instead.
            if (!string.IsNullOrWhiteSpace(versionNo))
            {
                //说明已经部署开基系统
                //查性参数配置
                IList<ProdExchArgInfo> prdExchTypeList = null;
                var response3 = FlowDetailContext.ProdExchArgInfoQuery(this.versionNo, this.MenuId);
                if (response3.IsError)
                {
                    Tools.MessageBox(response3.ErrorInfo, MessageBoxEm.Error);
                    // Returning here leaves both models and prdQueryCondition null, so the later
                    // save does nothing.
                    return false;
                }
                else
                {
                    // If the result isn't of this list type, prdExchTypeList stays null and both
                    // models get it as null.
                    var response4 = response3 as ITaskResult<IList<ProdExchArgInfo>>;
                    if (response4 != null)
                    {
                        prdExchTypeList = response4.Result;

                        var all = new ProdExchArgInfo()
                        {
                            ProdtaNo = "!",
                            ProdtaName = "全部",
                        };
                        // Prepends a "!" entry labelled "全部" (all); for example, two rows from the
                        // service become three, with the all entry at index 0.
                        prdExchTypeList.Insert(0, all);
                    }
                }

                //查询节点规则
                var response2 = FlowDetailContext.QueryPrdNodeRule(this.MenuId);
                if (response2.IsError)
                {
                    Tools.MessageBox(response2.ErrorInfo, MessageBoxEm.Error);
                    return false;
                }
                IList<PrdNodeRule> prdNodeRuleList = response2.Result;

                //查询查询条件
                PrdQueryCondition queryCondition;
                // If the XML file is missing or can't be read, an empty default condition set is
                // used.
                if (Utility.TryXml2Model<PrdQueryCondition>(filePath, out queryCondition))
                {
                    prdQueryCondition = queryCondition;
                }
                else
                {
                    prdQueryCondition = new PrdQueryCondition();
                }



                StockCheckOperation = new StockCheckOperationModel(this.versionNo, this.MenuId)
                {
                    SettleNode = SettleNode,
                    PrdNodeRules = prdNodeRuleList,
                    ProdtaNoList = prdExchTypeList,
                    CreditTypeList = FlowDetailContext.CreditTypeList //信用类型
                };

                // Init runs after the object initializer, so the model already has its version,
                // node rules and lists when it gets the saved stock conditions.
                StockCheckOperation.Init(prdQueryCondition.PrdStockCheckCondition);




                // Gets the same node rules and exchange list as the stock model, plus the
                // internal/external payment flag.
                FundCheckOperation = new FundCheckOperationModel(this.versionNo, this.MenuId)
                {
                    SettleNode = SettleNode,
                    PrdNodeRules = prdNodeRuleList,
                    ProdtaNoList = prdExchTypeList,
                    CreditTypeList = FlowDetailContext.CreditTypeList, //信用类型
                    BusnissFlag = FlowDetailContext.BusinessFlag //内外部收付
                };
                FundCheckOperation.Init(prdQueryCondition.PrdFundCheckCondition);
            }
            else
            {
                Tools.MessageBox("未部署开基业务！", MessageBoxEm.Statistics);
            }
            // Also reached when nothing is deployed, so the page still opens.
            return true;
        }

        /// <summary>
        /// 关闭插件
        /// </summary>
        protected override void ClosedPlugin()
        {
            //保存条件
            this.SaveQueryCondition();

            // Clearing happens after saving, so the models no longer exist when the file is
            // written.
            StockCheckOperation = null;
            FundCheckOperation = null;
        }

        /// <summary>
        /// 保存查询条件
        /// </summary>
        private void SaveQueryCondition()
        {
            // Null when OpenPlugin returned early or never loaded conditions, or after an earlier
            // save; in those cases nothing is written.
            if (prdQueryCondition != null)
            {
                try
                {
                    Utility.Model2Xml<PrdQueryCondition>(filePath, prdQueryCondition);
                }
                catch (Exception ex)
                {
                    // The error is shown instead of thrown, so closing carries on and the models
                    // are still cleared.
                    Tools.MessageBox(ex.ToString(), MessageBoxEm.Error);
                }
                finally
                {
                    // Clearing in finally, even after a failure, makes a second close skip the
                    // write.
                    prdQueryCondition = null;
                }
            }
        }




    }
}
