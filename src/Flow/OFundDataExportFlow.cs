/*
 * Sets up the log grid for the open-fund data export flow by adding five sub-flow columns on top
 * of the base columns.
 */
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk;
using System.Collections.ObjectModel;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Flow
{
    /// <summary>
    /// 数据导出日志
    /// </summary>
    public class OFundDataExportFlow : FlowDetailDefault
    {
        public OFundDataExportFlow(IBatch batch, StepInfo step) : base(batch, step)
        {
        }

        /// <summary>
        /// The Ordinal values 1 to 5 set the column order, and the columns are added in that same
        /// order.
        /// </summary>
        protected override void AddAppedColumns(ObservableCollection<AppendColumn> appendColumns)
        {
            var column = new AppendColumn()
            {
                Ordinal = 1,
                Header = "子流程",
                BindingField = "SubFlowName",
            };
            appendColumns.Add(column);

            column = new AppendColumn()
            {
                Ordinal = 2,
                Header = "历时",
                BindingField = "ExecuteTimeStr",
                SortMemberPath = "ExecuteTime",
            };
            appendColumns.Add(column);

            // The progress column has no binding field. A cell template draws it, and it still
            // sorts by SubFlowProgress.
            column = new AppendColumn()
            {
                Ordinal = 3,
                Header = "进度",
                SortMemberPath = "SubFlowProgress",
                CellTempKey = "ProgressTemplate"
            };
            appendColumns.Add(column);

            // Binds through the nested SubFlowParam to show each sub-flow's full file path. No
            // sort path is given.
            column = new AppendColumn()
            {
                Ordinal = 4,
                Header = "文件路径",
                BindingField = "SubFlowParam.FullPath",
                
            };
            appendColumns.Add(column);

            // A template renders the sub-flow message, and sorting uses SubFlowFormatData.
            column = new AppendColumn()
            {
                Ordinal = 5,
                Header = "子流程消息",
                SortMemberPath = "SubFlowFormatData",
                CellTempKey = "SubFlowInfoTemplate"
            };
            appendColumns.Add(column);
        }
    }
}
