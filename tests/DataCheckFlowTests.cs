/*
 * Tests the data-check step obtained from TestHost.Flow. Open waits until both the share check and
 * the fund check have ended their product refresh and each has a product selected. The tests then
 * set a registrar, credit types and check status on one check and run its QueryCommand. Loaded
 * polls until the page manager stops loading and the row count matches, so each expected count is
 * also the wait condition. The first test deletes the saved condition file before opening, so the
 * step starts from known defaults, and then expects a reopened step to show the selections made
 * before Close.
 */
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Flow;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Const;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The data-check step as the host opens it: share and fund check on the flow's own models.
/// </summary>
public class DataCheckFlowTests
{
    [Fact]
    public async Task OpenGivesBothChecksTheRegistrarsAndRestoresTheConditionsThatCloseSaved()
    {
        // With the saved conditions gone, the step opens on the defaults asserted next: the
        // all-registrars entry followed by three registrars, and credit types 1 and 3.
        File.Delete(Consts.OPERATOR_CONFIG_PATH + "OFundConditionInfo.xml");
        var flow = await Open();
        var stock = flow.StockCheckOperation;
        Assert.Equal(new[] { "! 全部", "05 一号登记机构", "18 二号登记机构", "98 三号登记机构" }, stock.ProdtaNoList.Select(r => $"{r.ProdtaNo} {r.ProdtaName}"));
        // Assert.Same checks that both checks hold one shared registrar list instance, not two
        // equal copies.
        Assert.Same(stock.ProdtaNoList, flow.FundCheckOperation.ProdtaNoList);
        Assert.Equal("13", new string(stock.CreditTypes.Select(c => c.Key).ToArray()));

        stock.ProdtaNo = stock.ProdtaNoList.First(r => r.ProdtaNo == "18");
        // Waits for registrar 18's products to finish loading before the credit types are changed
        // and the query runs.
        await Idle(stock);
        stock.CreditTypes = CreditTypes('1');
        stock.QueryCommand.Execute(null);
        await Loaded(stock, 1);
        // Close comes after the single row has loaded; the reopened step below expects registrar
        // 18 and credit type 1, not the defaults asserted above.
        flow.Close();

        stock = (await Open()).StockCheckOperation;
        Assert.Equal("18", stock.ProdtaNo.ProdtaNo);
        Assert.Equal("1", new string(stock.CreditTypes.Select(c => c.Key).ToArray()));
    }

    [Fact]
    public async Task ShareCheckPagesTheRegistrarsNodeAndAdjustsAllButBankWealth()
    {
        var stock = (await Open()).StockCheckOperation;
        // Two registrars are chosen back to back inside WhileTheServerWaits; the product list
        // asserted after holds only registrar 98's product, so the earlier selection's products
        // must not overwrite the later ones.
        TestHost.WhileTheServerWaits(() =>
        {
            stock.ProdtaNo = stock.ProdtaNoList.First(r => r.ProdtaNo == "05");
            stock.ProdtaNo = stock.ProdtaNoList.First(r => r.ProdtaNo == "98");
        });
        await Idle(stock);
        // '!' is the all-products entry, placed ahead of the registrar's own products.
        Assert.Equal(new[] { "!", "P9801" }, stock.ProdCodeList.Select(p => p.ProdCode));
        stock.CreditTypes = CreditTypes('2', '3');
        stock.CheckStatus = stock.CheckStatusList.Where(s => s.Key == '0').ToList();
        stock.QueryCommand.Execute(null);
        await Loaded(stock, 2);
        // Each expected line is SettId, FundAccount, registrar, product, both credit-type texts
        // and IsAdjust, which prints as empty while it is null.
        Assert.Equal(new[] { "2 10005 三号登记机构 现金理财一号 两方不一致 平 ", "2 10006 三号登记机构 现金理财一号 柜台单边 平 " },
            stock.DataSource.Select(r => $"{r.SettId} {r.FundAccount} {r.ProdtaName} {r.ProdName} {r.CreditTypeCN} {r.DivCreditTypeCN} {r.IsAdjust}"));

        // With a page size of 1 and pages 1 then 2 requested back to back, only page 2's row,
        // account 10006, may remain.
        stock.PageManager.PageSize = 1;
        TestHost.WhileTheServerWaits(() =>
        {
            stock.PageManager.CurrentPage = 1;
            stock.PageManager.CurrentPage = 2;
        });
        await Loaded(stock, 1);
        Assert.Equal("10006", stock.DataSource.Single().FundAccount);

        stock.PageManager.PageSize = 10;
        stock.PageManager.CurrentPage = 1;
        await Loaded(stock, 2);
        // Selects every row and adjusts them. The first row succeeds, and the bank-wealth row is
        // refused. ErrorInfo holds that refusal followed by two newlines, and each row's
        // AdjustInfo holds its own outcome.
        stock.SelAllCommand.Execute(true);
        var adjusted = await stock.AsyncAdjust();
        Assert.Equal("银行理财不允许调账\n\n", adjusted.ErrorInfo);
        Assert.Equal(new[] { "调账成功", "银行理财不允许调账" }, stock.DataSource.Select(r => r.AdjustInfo));

        // Reloading page 1 shows the adjusted row with IsAdjust true, while the refused row stays
        // null.
        stock.PageManager.CurrentPage = 1;
        await Loaded(stock, 2);
        Assert.Equal(new bool?[] { true, null }, stock.DataSource.Select(r => r.IsAdjust));
    }

    [Fact]
    public async Task FundCheckQueriesEveryNodeForAllRegistrars()
    {
        var fund = (await Open()).FundCheckOperation;
        // The first entry is the all-registrars entry, so with every credit type set, the fund
        // check returns one row from each of the three registrars.
        fund.ProdtaNo = fund.ProdtaNoList.First();
        await Idle(fund);
        fund.CreditTypes = FlowDetailContext.CreditTypeList;
        fund.QueryCommand.Execute(null);
        await Loaded(fund, 3);
        Assert.Equal(new[] { "P0501 稳健理财一号 理财销售赎回(44124) 2026-12-10 2026-12-11 两边一致", "P1801 成长理财一号 理财销售强赎(44142) 2026-12-10 2026-12-12 TA单边", "P9801 现金理财一号 理财销售分红(44143) 2026-12-11 0 柜台单边" },
            fund.DataSource.Select(r => $"{r.ProdCode} {r.ProdName} {r.BusinessFlagCN} {r.InitDate:yyyy-MM-dd} {r.FundSettleDate} {r.CreditTypeCN}"));
    }

    /// <summary>
    /// The step opened as the host opens it, once both checks have restored their conditions.
    /// </summary>
    private static async Task<OFundDataCheckFlow> Open()
    {
        // The step is cast to its concrete type so the tests can reach both checks; Open must
        // return true before the two waits below.
        var flow = (OFundDataCheckFlow)TestHost.Flow(Constant.FLOW_OFUND_DATA_CHECK);
        Assert.True(flow.Open());
        await Idle(flow.StockCheckOperation);
        await Idle(flow.FundCheckOperation);
        return flow;
    }

    private static Task Idle<T, Z>(PrdCheckOperationModel<T, Z> check) where T : INotifyPropertyChanged where Z : PrdCheckCondition
    {
        // Both conditions are needed: the refresh flag alone could be false before any product has
        // been chosen, and ProdCode alone could be set while a refresh is still running.
        return TestHost.Until(() => !check.ProdCodeRefresh && check.ProdCode != null);
    }

    private static Task Loaded<T>(CheckOperationModelByPage<T> check, int rows) where T : INotifyPropertyChanged
    {
        // Matching the row count as well as the loading flag keeps the wait from ending on rows
        // left over from the previous query.
        return TestHost.Until(() => !check.PageManager.IsNowLoading && check.DataSource.Count() == rows);
    }

    private static System.Collections.Generic.List<KeyValue<char, string>> CreditTypes(params char[] keys)
    {
        // Takes entries from the shared CreditTypeList by key, keeping that list's order and its
        // item instances.
        return FlowDetailContext.CreditTypeList.Where(c => keys.Contains(c.Key)).ToList();
    }
}
