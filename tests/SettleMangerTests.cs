/*
 * Tests the settlement manager page, opened with the batch's menu id through OpenedCommand. Open
 * waits until the page is inactive and both sub-pages have ended their product refresh. The ?. on
 * FundPreUnfreezeModel yields null, which is not equal to false, so the wait continues until that
 * sub-page exists. Each sub-page follows the same sequence: choose a registrar, wait for its
 * products, run QueryCommand to get RecordCount, then set CurrentPage to load the rows.
 */
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.ViewModel;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The settlement manager page as the host opens it, and its settle-date change and pre-unfreeze sub-pages.
/// </summary>
public class SettleMangerTests
{
    [Fact]
    public async Task OpeningThePageGivesBothSubPagesTheRegistrarsAllFirst()
    {
        var page = await Open();
        Assert.Equal(new[] { "! 全部", "05 一号登记机构", "18 二号登记机构", "98 三号登记机构" },
            page.OFundSettleDateChangeViewModel.ProdtaNoList.Select(r => $"{r.ProdtaNo} {r.ProdtaName}"));
        // Both sub-pages hold the same list instance, and the pre-unfreeze sub-page starts on the
        // all entry.
        Assert.Same(page.OFundSettleDateChangeViewModel.ProdtaNoList, page.FundPreUnfreezeModel.ProdtaNoList);
        Assert.Equal("!", page.FundPreUnfreezeModel.ProdtaNo.ProdtaNo);
    }

    [Fact]
    public async Task SettleDateChangeCountsThenLoadsAPageWithTheRegistrarsName()
    {
        var change = (await Open()).OFundSettleDateChangeViewModel;
        // Registrar 18 and then 05 are chosen; the products asserted are registrar 05's, with the
        // all entry first.
        TestHost.WhileTheServerWaits(() =>
        {
            change.ProdtaNo = change.ProdtaNoList.First(r => r.ProdtaNo == "18");
            change.ProdtaNo = change.ProdtaNoList.First(r => r.ProdtaNo == "05");
        });
        await TestHost.Until(() => !change.ProdCodeRefresh && change.ProdCode != null);
        Assert.Equal(new[] { "!", "P0501", "P0502" }, change.ProdCodeList.Select(p => p.ProdCode));
        change.QueryCommand.Execute(null);
        await TestHost.Until(() => !change.IsActive);
        // The query gives the count, and the rows are checked only after a page is requested
        // below.
        Assert.Equal(2, change.RecordCount);

        TestHost.WhileTheServerWaits(() =>
        {
            // Page 1 is set twice in a row inside WhileTheServerWaits; the assertion after expects
            // the two rows once, not duplicated.
            change.CurrentPage = 1;
            change.CurrentPage = 1;
        });
        await TestHost.Until(() => !change.IsActive);
        Assert.Equal(new[] { "05 一号登记机构 P0501 稳健理财一号 理财销售赎回 2026-12-11", "05 一号登记机构 P0502 稳健理财二号 理财销售强赎 2026-12-12" },
            change.DataSource.Select(r => $"{r.ProdtaNo} {r.ProdtaName} {r.ProdCode} {r.ProdName} {r.BusinessFlagCN} {r.OrigFundSettleDate:yyyy-MM-dd}"));

        var notices = TestHost.Notices();
        // With no row selected, BatchModifyCommand raises the no-record-selected notice instead of
        // opening anything.
        change.BatchModifyCommand.Execute(null);
        Assert.Contains("未选中一条记录！", notices.ToString());
    }

    [Fact]
    public async Task PreUnfreezeCountsThenLoadsAPageOfTheFundAccountWithTheRegistrarsName()
    {
        var unfreeze = (await Open()).FundPreUnfreezeModel;
        TestHost.WhileTheServerWaits(() =>
        {
            unfreeze.ProdtaNo = unfreeze.ProdtaNoList.First(r => r.ProdtaNo == "05");
            unfreeze.ProdtaNo = unfreeze.ProdtaNoList.First(r => r.ProdtaNo == "18");
        });
        await TestHost.Until(() => !unfreeze.ProdCodeRefresh && unfreeze.ProdCode != null);
        Assert.Equal(new[] { "!", "P1801" }, unfreeze.ProdCodeList.Select(p => p.ProdCode));
        // Setting FundAccount narrows the query to the single record counted below.
        unfreeze.FundAccount = "10003";
        unfreeze.QueryCommand.Execute(null);
        await TestHost.Until(() => !unfreeze.IsActive);
        Assert.Equal(1, unfreeze.RecordCount);

        TestHost.WhileTheServerWaits(() =>
        {
            unfreeze.CurrentPage = 1;
            unfreeze.CurrentPage = 1;
        });
        await TestHost.Until(() => !unfreeze.IsActive);
        Assert.Equal("18 二号登记机构 P1801 成长理财一号 理财销售赎回", unfreeze.DataSource.Select(r => $"{r.ProdtaNo} {r.ProdtaName} {r.ProdCode} {r.ProdName} {r.BusinessFlagCN}").Single());
    }

    /// <summary>
    /// The page opened as the host opens it, once both sub-pages have loaded their products.
    /// </summary>
    private static async Task<SettleMangerViewModel> Open()
    {
        var page = new SettleMangerViewModel { MenuId = TestHost.Batch().MenuId };
        page.OpenedCommand.Execute(null);
        await TestHost.Until(() => !page.IsActive && page.FundPreUnfreezeModel?.ProdCodeRefresh == false && page.OFundSettleDateChangeViewModel.ProdCodeRefresh == false);
        return page;
    }
}
