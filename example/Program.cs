// Does the host's part to start the plug-in: the back end over a data file, the batch, a tab per step and the settlement manager page.
using PELVORIO.Framework;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.View;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel;
using PELVORIO.Wpf.Core.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// example [data file]: the sample data (stubs/backend.xml, copied beside the program) by default.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            PelvorioContext.ApiHandler = new ApiHandler(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backend.xml"));
            var batch = new Batch();
            var opened = new List<IFlow>();
            var tabs = new TabControl();
            // A tab's page is made the first time it is shown.
            tabs.SelectionChanged += (sender, e) =>
            {
                if (e.OriginalSource == tabs && tabs.SelectedItem is TabItem tab && tab.Tag is Func<UIElement> open)
                {
                    tab.Tag = null;
                    tab.Content = open();
                }
            };
            foreach (var field in typeof(Constant).GetFields())
            {
                var stepId = (string)field.GetValue(null);
                var flow = new MainFlowEntry().GetFlowModel(batch, new StepInfo { BusinFlowId = stepId, FlowName = stepId });
                tabs.Items.Add(new TabItem { Header = stepId, Tag = (Func<UIElement>)(() => StepPage(flow, opened)) });
            }
            tabs.Items.Add(new TabItem
            {
                Header = "交收管理",
                Tag = (Func<UIElement>)(() =>
                {
                    var model = new SettleMangerViewModel { MenuId = batch.MenuId };
                    model.OpenedCommand.Execute(null);
                    return new SettleMangerView { DataContext = model };
                })
            });
            var window = new Window { Title = $"清算批次 {batch.SettleDate.SettDate}", Content = tabs, Width = 1280, Height = 720 };
            window.Closed += (sender, e) => opened.ForEach(flow => flow.Close());
            new Application().Run(window);
        }

        /// <summary>
        /// Opens the step's flow and shows its own view, or else the columns it appends; the button marks
        /// the step's settlement finished, as the server reports it.
        /// </summary>
        private static UIElement StepPage(IFlow flow, List<IFlow> opened)
        {
            flow.Open();
            opened.Add(flow);
            var finish = new Button { Content = "清算完成", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(4) };
            finish.Click += (sender, e) => flow.FlowStatus = FlowStatus.Finshed;
            DockPanel.SetDock(finish, Dock.Top);
            var page = new DockPanel();
            page.Children.Add(finish);
            string name = flow.GetType().Name;
            var viewType = typeof(MainFlowEntry).Assembly.GetType($"{typeof(NowLoading).Namespace}.{name.Substring(0, name.Length - "Flow".Length)}View");
            if (viewType != null)
            {
                var view = (FrameworkElement)Activator.CreateInstance(viewType);
                view.DataContext = flow;
                page.Children.Add(view);
                return page;
            }
            var grid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true };
            foreach (var column in flow.AppendColumns.OrderBy(c => c.Ordinal))
            {
                grid.Columns.Add(new DataGridTextColumn
                {
                    Header = column.Header,
                    SortMemberPath = column.SortMemberPath,
                    Binding = column.BindingField == null ? null : new Binding(column.BindingField)
                });
            }
            page.Children.Add(grid);
            return page;
        }
    }
}
