/*
 * Page view model that, when the page opens, looks up the open-ended fund clearing deployment for
 * the current menu and reads its version. It then loads the fund manager list shared by two child
 * view models. Both queries run on background tasks, and failures are shown in a message box.
 * IsActive is true while loading and false once the command finishes.
 */
using PELVORIO.Framework.Core.Plugin;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using TORREBEX.WPF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel
{
    public class SettleMangerViewModel : UfcViewModel
    {
        private int menuId;

        /// <summary>
        /// Backing field for OFundSettleDateChangeViewModel; it is replaced by a new instance after
        /// each successful open.
        /// </summary>
        private OFundSettleDateChangeViewModel ofunSettleDateChangeModel;

        private FundPreUnFrozenViewModel fundPreUnfreezeModel;

        public SettleMangerViewModel() : base()
        {

        }

        /// <summary>
        /// 判断当前功能页签是否激活
        /// </summary>
        public bool IsActive
        {
            get { return this.GetValue(() => this.IsActive); }
            set { this.SetValue(() => this.IsActive, value); }
        }

        public OFundSettleDateChangeViewModel OFundSettleDateChangeViewModel { get { return this.ofunSettleDateChangeModel; } set { this.ofunSettleDateChangeModel = value; base.OnPropertyChanged("OFundSettleDateChangeViewModel"); } }

        /// <summary>
        /// 基金预解冻
        /// </summary>
        public FundPreUnFrozenViewModel FundPreUnfreezeModel { get { return this.fundPreUnfreezeModel; } set { this.fundPreUnfreezeModel = value; base.OnPropertyChanged("FundPreUnfreezeModel"); } }


        /// <summary>
        /// Runs when the page opens. It stops with a message if the open-ended fund clearing
        /// deployment is missing or the query fails, otherwise it loads fund managers into new
        /// date-change and pre-unfreeze models.
        /// </summary>
        public ICommand OpenedCommand
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    string version;
                    this.IsActive = true;
                    // Copied from the base MenuId, so both background queries and both child
                    // models use the same value.
                    this.menuId = MenuId;

                    // Deployment query with the menu id and the character '8'. Only the first
                    // row's VersionNo is used, and a null or empty result is reported as not
                    // deployed.
                    var ret = await Task.Run(() => { return SettleDomainContext.QuerySettBusinDeploy(menuId, '8'); });
                    if (!ret.IsError)
                    {
                        if (ret.Result?.Count > 0)
                        {
                            version = ret.Result.First().VersionNo;
                        }
                        else
                        {
                            Tools.MessageBox("开基清算系统未部署", MessageBoxEm.Error, MessageBoxButton.OK);
                            this.IsActive = false;
                            return;
                        }
                    }
                    else
                    {
                        Tools.MessageBox(ret.ErrorInfo, MessageBoxEm.Wrong, MessageBoxButton.OK); this.IsActive = false;
                        return;
                    }
                    // Reached only once version has been assigned from the deployment row; the
                    // version and menu id select the manager list.
                    var r = await Task.Run(() => { return FlowDetailContext.ProdExchArgInfoQuery(version, menuId); });
                    if (r.IsError)
                    {
                        Tools.MessageBox(r.ErrorInfo, MessageBoxEm.Wrong, MessageBoxButton.OK);
                    }
                    else if (r is ITaskResult<IList<ProdExchArgInfo>> detail)
                    {
                        var list = detail.Result;
                        // Inserts into the returned list itself a leading entry with ProdtaNo "!"
                        // and the name 全部. The list passed on therefore has one more item than the
                        // query returned and starts with that entry.
                        list.Insert(0,new ProdExchArgInfo() { ProdtaNo="!" ,ProdtaName="全部"});
                        // Both child models get the same list instance and start on the inserted
                        // entry, so a change made to the list through one is seen by the other.
                        this.OFundSettleDateChangeViewModel = new OFundSettleDateChangeViewModel(menuId, version)
                        {
                            ProdtaNoList = list,
                            ProdtaNo = list.First()
                        };
                        this.FundPreUnfreezeModel = new FundPreUnFrozenViewModel(menuId, version)
                        {
                            ProdtaNoList = list,
                            ProdtaNo = list.First()
                        };
                    }

                    // IsActive is cleared on every path, including a query error or a result of an
                    // unexpected type. In those cases the previous models are kept.
                    this.IsActive = false;
                    return;
                });
            }
        }
    }
}
