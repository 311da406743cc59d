using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using PELVORIO.Wpf.Core.Threading;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Share and fund check through the queries that their page manager runs for each node and page.
/// </summary>
public class CheckOperationTests
{
    private readonly int menuId = TestHost.Batch().MenuId;

    [Fact]
    public void ShareCheckGivesIndexesByFilterAndNamedRowsForAPage()
    {
        var stock = Stock();
        var page = stock.PageManager;
        Assert.Equal(4, page.QueryMaxIndex(page, 1).Result);
        Assert.Equal(2, page.QueryMaxIndex(page, 2).Result);

        stock.CreditTypes = CreditTypes('1', '3');
        Assert.Equal(new[] { 2, 3 }, page.QueryIndex(page, 1, 0, 4).Result);
        Assert.Equal(new[] { 2 }, page.QueryIndex(page, 1, 0, 2).Result);
        stock.ProdCode = new ProdCodeInfo { ProdTaNo = "18", ProdCode = "P1801" };
        Assert.Equal(new[] { 3 }, page.QueryIndex(page, 1, 0, 4).Result);
        stock.ProdCode = null;
        stock.CheckStatus = stock.CheckStatusList.Where(s => s.Key == '1').ToList();
        Assert.Equal(new[] { 2 }, page.QueryIndex(page, 1, 0, 4).Result);

        var rows = page.QueryData(page, 1, TestHost.Pack(2, 3)).Result;
        Assert.Equal(new[] { "10002 一号登记机构 两方不一致 红利转投 现金分红 不平 1000-800", "10003 二号登记机构 TA单边 现金分红 现金分红 平 0-500" },
            rows.Select(r => $"{r.FundAccount} {r.ProdtaName} {r.CreditTypeCN} {r.DividendWayCN} {r.DividendWayRemoteCN} {r.DivCreditTypeCN} {r.CurrentAmount}-{r.BourseAmount}"));
        Assert.All(rows, r => Assert.Null(r.IsAdjust));
    }

    [Fact]
    public void AnAdjustedShareShowsAsAdjusted()
    {
        WorkResult<int> adjusted = null;
        FlowDetailContext.CommandManager.PrdStockAdjustCommand.ExecuteSync(new PrdStockAdjustRequest
        {
            MenuId = menuId, TargetSystemId = 2, FundAccount = "10005", ProdtaNo = "98", ProdCode = "P9801", TransAccount = "T10005"
        }, r => adjusted = r);
        Assert.False(adjusted.IsError);

        var stock = Stock();
        Assert.Equal(new bool?[] { true, null }, stock.PageManager.QueryData(null, 2, TestHost.Pack(1, 2)).Result.Select(r => r.IsAdjust));
    }

    [Fact]
    public void FundCheckGivesIndexesByFilterAndNamedRowsForAPage()
    {
        var fund = new FundCheckOperationModel("V1", menuId) { CreditTypeList = FlowDetailContext.CreditTypeList, ProdtaNoList = Registrars() };
        var page = fund.PageManager;
        Assert.Equal(2, page.QueryMaxIndex(page, 1).Result);
        Assert.Equal(1, page.QueryMaxIndex(page, 2).Result);

        fund.CreditTypes = CreditTypes('1');
        Assert.Equal(new[] { 2 }, page.QueryIndex(page, 1, 0, 2).Result);
        fund.CreditTypes = CreditTypes('0', '1');
        fund.ProdCode = new ProdCodeInfo { ProdTaNo = "05", ProdCode = "P0501" };
        Assert.Equal(new[] { 1 }, page.QueryIndex(page, 1, 0, 2).Result);

        var rows = page.QueryData(page, 1, TestHost.Pack(1, 2)).Result;
        Assert.Equal(new[] { "P0501 理财销售赎回(44124) 2026-12-10 2026-12-11 两边一致", "P1801 理财销售强赎(44142) 2026-12-10 2026-12-12 TA单边" },
            rows.Select(r => $"{r.ProdCode} {r.BusinessFlagCN} {r.InitDate:yyyy-MM-dd} {r.FundSettleDate} {r.CreditTypeCN}"));
    }

    private StockCheckOperationModel Stock()
    {
        return new StockCheckOperationModel("V1", menuId) { CreditTypeList = FlowDetailContext.CreditTypeList, ProdtaNoList = Registrars() };
    }

    private IList<ProdExchArgInfo> Registrars()
    {
        return ((ITaskResult<IList<ProdExchArgInfo>>)FlowDetailContext.ProdExchArgInfoQuery("V1", menuId)).Result;
    }

    private static List<KeyValue<char, string>> CreditTypes(params char[] keys)
    {
        return FlowDetailContext.CreditTypeList.Where(c => keys.Contains(c.Key)).ToList();
    }
}
