// Stand-in for the settlement host's models, flow base class and request bases (PELVORIO.Plugins.SettleDomain.Model, .Sdk).
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Wpf.Core.Sdk;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TORREBEX.Communication;

namespace PELVORIO.Plugins.SettleDomain.Model
{
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class NotifyPropertyChangedExtensions
    {
        public static void OnPropertyChanged<T, TP>(this T model, Expression<Func<T, TP>> property) where T : BaseNotifyPropertyChanged
        {
            model.OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }

    public class CheckedModel : BaseNotifyPropertyChanged
    {
        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged(nameof(IsChecked)); }
        }
    }

    public interface ICheckAdjust
    {
        bool IsChecked { get; set; }

        bool? IsAdjust { get; set; }

        string AdjustInfo { get; set; }
    }

    public enum ErrorLevel
    {
        Error,
        Warn,
        Warning
    }

    public interface ITaskResult
    {
        bool IsError { get; set; }

        string ErrorInfo { get; set; }

        ErrorLevel ErrorLevel { get; set; }
    }

    public interface ITaskResult<T> : ITaskResult
    {
        T Result { get; set; }
    }

    public class TaskResult : ITaskResult
    {
        public bool IsError { get; set; }

        public string ErrorInfo { get; set; }

        public ErrorLevel ErrorLevel { get; set; }
    }

    public class TaskResult<T> : TaskResult, ITaskResult<T>
    {
        public T Result { get; set; }
    }

    public class KeyValue<TKey, TValue>
    {
        public KeyValue(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; }

        public TValue Value { get; }
    }

    public class StepInfo
    {
        public string BusinFlowId { get; set; }

        public string FlowName { get; set; }
    }

    public class CheckFlowModel
    {
        public string CheckResult { get; set; }
    }

    /// <summary>
    /// A column that a flow appends to the host's step grid.
    /// </summary>
    public class AppendColumn
    {
        public int Ordinal { get; set; }

        public string Header { get; set; }

        public string BindingField { get; set; }

        public string SortMemberPath { get; set; }

        public string CellTempKey { get; set; }
    }

    public enum FlowStatus
    {
        Running,
        Finshed
    }

    /// <summary>
    /// Base of a step's flow: the host calls the IFlow members, which call the virtuals below.
    /// </summary>
    public abstract class FlowDetailDefault : BaseNotifyPropertyChanged, IFlow
    {
        private ObservableCollection<AppendColumn> appendColumns;
        private FlowStatus flowStatus;
        private bool isActive;

        protected FlowDetailDefault(IBatch batch, StepInfo step)
        {
            MenuId = batch.MenuId;
            SettleNode = batch.SettleNode;
            SettleDate = batch.SettleDate;
            FlowName = step.FlowName;
        }

        public int MenuId { get; }

        public ISettleNode SettleNode { get; }

        public SettleDateInfo SettleDate { get; }

        public string FlowName { get; }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; OnPropertyChanged(nameof(IsActive)); }
        }

        public FlowStatus FlowStatus
        {
            get { return flowStatus; }
            set
            {
                flowStatus = value;
                OnPropertyChanged(nameof(FlowStatus));
                if (value == FlowStatus.Finshed)
                {
                    SettleFinshedHandlder();
                }
            }
        }

        public ObservableCollection<AppendColumn> AppendColumns
        {
            get
            {
                if (appendColumns == null)
                {
                    appendColumns = new ObservableCollection<AppendColumn>();
                    AddAppedColumns(appendColumns);
                }
                return appendColumns;
            }
        }

        public bool Open()
        {
            bool opened = OpenPlugin(out IList<Task<ITaskResult>> tasks, out Action<IList<Task<ITaskResult>>> taskCallBack);
            if (tasks != null)
            {
                Task.WaitAll(tasks.ToArray());
                taskCallBack?.Invoke(tasks);
            }
            return opened;
        }

        public void Close()
        {
            ClosedPlugin();
        }

        public bool CanContinue(IList<CheckFlowModel> checkFlowResult)
        {
            return CheckFlowContinue(checkFlowResult);
        }

        protected virtual bool OpenPlugin(out IList<Task<ITaskResult>> tasks, out Action<IList<Task<ITaskResult>>> taskCallBack)
        {
            tasks = null;
            taskCallBack = null;
            return true;
        }

        protected virtual void ClosedPlugin()
        {
        }

        protected virtual void AddAppedColumns(ObservableCollection<AppendColumn> appendColumns)
        {
        }

        protected virtual bool CheckFlowContinue(IList<CheckFlowModel> checkFlowResult)
        {
            return true;
        }

        protected virtual void SettleFinshedHandlder()
        {
        }
    }
}

namespace PELVORIO.Plugins.SettleDomain.Sdk.Model
{
    public class SettNode
    {
        public int NodeId { get; set; }
    }

    /// <summary>
    /// A deployed business version.
    /// </summary>
    public class SettBusinDeploy
    {
        public string VersionNo { get; set; }
    }
}

namespace PELVORIO.Plugins.SettleDomain.Sdk.Request
{
    public abstract class BusinessRequest<TResponse>
    {
        public int MenuId { get; set; }

        public abstract int FunctionNo { get; }

        protected internal abstract void AddParams(IT2Packer packer);
    }

    /// <summary>
    /// Sends RealFuncId to the settlement node TargetSystemId.
    /// </summary>
    public abstract class SettNodeFuncTransferRequest<TResponse> : BusinessRequest<TResponse>
    {
        public int TargetSystemId { get; set; }

        public int RealFuncTimeOut { get; set; }

        public abstract int RealFuncId { get; }

        public abstract string RealFuncName { get; }

        public sealed override int FunctionNo { get { return RealFuncId; } }

        protected internal sealed override void AddParams(IT2Packer packer)
        {
            packer.AddField("node_id", (sbyte)'I', TargetSystemId);
            AddFuncParams(packer);
        }

        protected abstract void AddFuncParams(IT2Packer packer);
    }
}

namespace PELVORIO.Plugins.SettleDomain.Sdk.Response
{
    public class NoReturnResponse : IResponse
    {
        public void Parser(object info)
        {
        }

        public void Parser(IT2UnPacker unpacker)
        {
        }
    }
}
