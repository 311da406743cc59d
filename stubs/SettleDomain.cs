// Stand-in for the settlement host's domain library: notices, helpers, deployment query, flow interfaces and the batch (PELVORIO.Plugins.SettleDomain).
using PELVORIO.Framework;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace PELVORIO.Plugins.SettleDomain
{
    public enum MessageBoxEm
    {
        Default,
        Info,
        Information,
        Warn,
        Warning,
        Error,
        Wrong,
        Statistics,
        Unknown
    }

    public enum DeptTypeEm
    {
        /// <summary>
        /// 开基业务
        /// </summary>
        O = '8'
    }

    public static class Tools
    {
        /// <summary>
        /// The host's notice box: the kind and the message go to standard output.
        /// </summary>
        public static void MessageBox(string message, MessageBoxEm kind)
        {
            Console.WriteLine($"[{kind}] {message}");
        }

        public static void MessageBox(string message, MessageBoxEm kind, System.Windows.MessageBoxButton button)
        {
            MessageBox(message, kind);
        }

        /// <summary>
        /// Joins the named property of each item with the separator.
        /// </summary>
        public static string GetSplitStr<T>(this IEnumerable<T> items, string propertyName, char separator)
        {
            return string.Join(separator.ToString(), items.Select(i => PropertyText(i, propertyName)));
        }

        /// <summary>
        /// The items whose named property is among the separated values; none for a null or empty value.
        /// </summary>
        public static void GetSplitList<T>(this IEnumerable<T> items, string value, string propertyName, out List<T> result, char separator)
        {
            var values = (value ?? "").Split(separator);
            result = items.Where(i => values.Contains(PropertyText(i, propertyName))).ToList();
        }

        public static DateTime IntToDateTime(int date)
        {
            return DateTime.ParseExact(date.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public static int DateTimeToIntDate(DateTime date)
        {
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        private static string PropertyText<T>(T item, string propertyName)
        {
            return typeof(T).GetProperty(propertyName).GetValue(item)?.ToString();
        }
    }

    public static class SettleDomainContext
    {
        public static ITaskResult<IList<SettBusinDeploy>> QuerySettBusinDeploy(int menuId, DeptTypeEm deptType)
        {
            return QuerySettBusinDeploy(menuId, (char)deptType);
        }

        /// <summary>
        /// The deployed versions of a business type, from the back end's deploy rows.
        /// </summary>
        public static ITaskResult<IList<SettBusinDeploy>> QuerySettBusinDeploy(int menuId, char deptType)
        {
            return new TaskResult<IList<SettBusinDeploy>>
            {
                Result = PelvorioContext.ApiHandler.Select("deploy", "dept_type", deptType.ToString())
                    .Select(row => new SettBusinDeploy { VersionNo = row["version_no"] }).ToList()
            };
        }
    }
}

namespace PELVORIO.Plugins.SettleDomain.Interface
{
    public interface IFlowEntry
    {
        IFlow GetFlowModel(IBatch batch, StepInfo step);
    }

    /// <summary>
    /// What the host calls on a step's flow.
    /// </summary>
    public interface IFlow
    {
        bool Open();

        void Close();

        ObservableCollection<AppendColumn> AppendColumns { get; }

        bool CanContinue(IList<CheckFlowModel> checkFlowResult);

        FlowStatus FlowStatus { get; set; }
    }

    public interface IBatch
    {
        int MenuId { get; }

        ISettleNode SettleNode { get; }

        SettleDateInfo SettleDate { get; }
    }

    public interface ISettleNode
    {
        IEnumerable<SettNode> AvailableNodes { get; }
    }

    public class SettleDateInfo
    {
        public int SettDate { get; set; }
    }

    /// <summary>
    /// The host's current settlement batch: menu id and settlement date from the back end's batch row,
    /// the nodes from its node rows.
    /// </summary>
    public class Batch : IBatch, ISettleNode
    {
        public Batch()
        {
            var batch = PelvorioContext.ApiHandler.Select("batch").First();
            MenuId = int.Parse(batch["menu_id"]);
            SettleDate = new SettleDateInfo { SettDate = int.Parse(batch["settle_date"]) };
            AvailableNodes = PelvorioContext.ApiHandler.Select("node")
                .Select(row => new SettNode { NodeId = int.Parse(row["node_id"]) }).ToList();
        }

        public int MenuId { get; }

        public ISettleNode SettleNode { get { return this; } }

        public SettleDateInfo SettleDate { get; }

        public IEnumerable<SettNode> AvailableNodes { get; }
    }
}

namespace PELVORIO.Plugins.SettleDomain.BusinControls
{
    /// <summary>
    /// The root of a step's own view.
    /// </summary>
    public class FlowPlugin : System.Windows.Controls.UserControl
    {
    }
}
