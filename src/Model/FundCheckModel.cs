/*
 * A FundCheckModel row holds one product's fund position, with a local and a remote balance.
 * FundCheckOperationModel fills the paging callbacks of PrdCheckOperationModel with synchronous
 * requests sent through the FlowDetailContext command manager. The max-index request carries only
 * the menu and node. The index request adds the current set, product and credit-type filters, and
 * the data request fetches the rows for a clob. Display text for each row comes from lookups:
 * business-flag names, CreditTypeList, and the product list snapshot taken when the query started.
 * Adjustment is refused by throwing.
 */
using System;
using System.Collections.Generic;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Threading;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using System.Linq;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Framework;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    /// <summary>
    /// 产品资金头寸显示类
    /// </summary>
    public class FundCheckModel : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// 初始化日期
        /// </summary>
        public DateTime InitDate { get; set; }

        /// <summary>
        /// 产品账套
        /// </summary>
        public string ProdtaNo { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public int BusinessFlag { get; set; }

        /// <summary>
        /// 业务类型中文
        /// </summary>
        public string BusinessFlagCN { get; set; }

        /// <summary>
        /// 产品代码
        /// </summary>
        public string ProdCode { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProdName { get; set; }

        /// <summary>
        /// 本地资金头寸
        /// </summary>
        public double BalanceLocal { get; set; }

        /// <summary>
        /// 远程资金头寸
        /// </summary>
        public double BalanceRemote { get; set; }

        /// <summary>
        /// 资金发生交收日期:日期格式+时间戳
        /// </summary>
        public string FundSettleDate { get; set; }

        /// <summary>
        /// 占款认定标志
        /// </summary>
        public char CreditType { get; set; }

        /// <summary>
        /// 占款认定标志中文
        /// </summary>
        public string CreditTypeCN { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Remark { get; set; }
    }

    /// <summary>
    /// 产品资金头寸操作类
    /// </summary>
    public class FundCheckOperationModel : PrdCheckOperationModel<FundCheckModel, PrdCheckCondition>
    {
        public FundCheckOperationModel(string versionNo, int menuId):base(versionNo, menuId)
        {
        }

        /// <summary>
        /// 业务类型集合
        /// </summary>
        public List<KeyValue<int, string>> BusnissFlag
        {
            get; set;
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="nodeId"></param>
        /// <param name="clob"></param>
        /// <returns></returns>
        protected override ITaskResult<IList<FundCheckModel>> QueryData(object sender, int nodeId, byte[] clob)
        {
            // The result is filled inside the callback passed to ExecuteSync and then returned.
            ITaskResult<IList<FundCheckModel>> result = new TaskResult<IList<FundCheckModel>>();
            var request = new PrdFundCheckRequest()
            {
                MenuId = menuId,
                TargetSystemId = nodeId,
                SettleClob = clob
            };
            FlowDetailContext.CommandManager.PrdFundCheckQueryCommand.ExecuteSync(request, res =>
            {
                result.IsError = res.IsError;
                if (!res.IsError)
                {
                    // The list is created only on success; on error Result stays unset and only
                    // ErrorInfo is filled.
                    result.Result = new List<FundCheckModel>();
                    foreach (var item in res.Result)
                    {
                        // A positive FundSettleDate is converted to a date and shown as
                        // yyyy-MM-dd, while zero or a negative value is shown as the raw number,
                        // for example "0".
                        var model = new FundCheckModel()
                        {
                            InitDate = Tools.IntToDateTime(item.InitDate),
                            ProdtaNo = item.ProdtaNo,
                            BusinessFlag = item.BusinessFlag,
                            ProdCode = item.ProdCode,
                            BalanceLocal = item.BalanceLocal,
                            BalanceRemote = item.BalanceRemote,
                            FundSettleDate = item.FundSettleDate > 0 ? Tools.IntToDateTime(item.FundSettleDate).ToString("yyyy-MM-dd") : item.FundSettleDate.ToString(),
                            CreditType = item.CreditType,
                            Remark = item.Remark
                        };
                        // If the flag registry is missing or finds nothing, the bare number is
                        // shown; a first match named N with flag 1 shows as "N(1)".
                        var list = PelvorioContext.UfcBizFlag?.GetBusinessInfoByFlag(item.BusinessFlag);
                        if (list != null && list.Count > 0)
                        {
                            model.BusinessFlagCN = $"{list[0].Name}({list[0].Flag})";
                        }
                        else
                        {
                            model.BusinessFlagCN = item.BusinessFlag.ToString();
                        }
                        // CreditTypeList is read with no null check, so it has to be assigned
                        // before a query returns rows.
                        var temp = CreditTypeList.FirstOrDefault(i => i.Key == item.CreditType);
                        model.CreditTypeCN = temp?.Value ?? item.CreditType.ToString();
                        // Names come from the snapshot taken when the query started, so a product
                        // list that changes during paging does not affect them; an unknown code
                        // falls back to the code itself.
                        var tempProdctCode = tempProdCodeList?.FirstOrDefault(i => i.ProdCode == item.ProdCode);
                        model.ProdName = tempProdctCode?.ProdName ?? item.ProdCode.ToString();
                        result.Result.Add(model);
                    }
                }
                else
                {
                    result.ErrorInfo = $"{res.ErrorMessage} {res.ErrorPath}";
                }
            });
            return result;
        }

        /// <summary>
        /// 查询一段时间内的数据，这段时间内的数据库索引连续
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="nodeId"></param>
        /// <param name="beginIndex">开始索引</param>
        /// <param name="endIndex">结束索引</param>
        /// <returns></returns>
        protected override ITaskResult<IList<int>> QueryIndex(object sender, int nodeId, int beginIndex, int endIndex)
        {
            ITaskResult<IList<int>> result = new TaskResult<IList<int>>();
            // Filters are read from the current screen selection when each page index is
            // requested, not from the saved condition.
            string enAllowFlag = Tools.GetSplitStr<KeyValue<char, string>>(CreditTypes, "Key", ',');
            // Unselected set or product is sent as "!", matching what SaveQueryCondition stores.
            string ta = ProdtaNo?.ProdtaNo ?? "!";
            string pro = ProdCode?.ProdCode ?? "!";
            var request = new PrdFundCheckIndexRequest()
            {
                ProdtaNo = ta,
                ProdCode = pro,
                EnAllowFlag = enAllowFlag,
                MenuId = menuId,
                TargetSystemId = nodeId,
                BeginIndex = beginIndex,
                EndIndex = endIndex
            };
            FlowDetailContext.CommandManager.PrdFundCheckIndexQueryCommand.ExecuteSync(request, res =>
            {
                result.IsError = res.IsError;
                if (!res.IsError)
                {
                    result.Result = res.Result;
                }
                else
                {
                    result.ErrorInfo = $"{res.ErrorMessage} {res.ErrorPath}";
                }
            });
            return result;
        }

        /// <summary>
        /// 查询数据库中的最大索引
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        protected override ITaskResult<int> QueryMaxIndex(object sender, int nodeId)
        {
            ITaskResult<int> result = new TaskResult<int>();
            // The max index depends only on the menu and the node, not on the filters.
            var request = new PrdFundCheckMaxIndexRequest()
            {
                MenuId = menuId,
                TargetSystemId = nodeId
            };
            FlowDetailContext.CommandManager.PrdFundCheckMaxIndexQueryCommand.ExecuteSync(request, res =>
            {
                result.IsError = res.IsError;
                if (!res.IsError)
                {
                    result.Result = res.Result;
                }
                else
                {
                    result.ErrorInfo = $"{res.ErrorMessage} {res.ErrorPath}";
                }
            });
            return result;
        }

        /// <summary>
        /// 调账操作  产品资金头寸暂不允许调账
        /// </summary>
        /// <param name="model">操作的内容</param>
        protected override ITaskResult Adjust(FundCheckModel model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Credit types are set first, then the base class selects the set and product in the
        /// background.
        /// </summary>
        protected override void SetQueryCondition(PrdCheckCondition model)
        {
            if (model != null)
            {
                if (string.IsNullOrWhiteSpace(model.EnAllowFlag))
                {
                    // An empty flag is replaced with "1,2,3", and the new value is written back
                    // into the caller's condition object.
                    model.EnAllowFlag = "1,2,3";
                }
                List<KeyValue<char, string>> creditTypes;
                // The flag string is turned back into entries picked from CreditTypeList by Key,
                // the reverse of the joined form stored on save.
                Tools.GetSplitList<KeyValue<char, string>>(CreditTypeList, model.EnAllowFlag, "Key", out creditTypes, ',');
                CreditTypes = creditTypes;
            }
            base.SetQueryCondition(model);
        }
    }
}
