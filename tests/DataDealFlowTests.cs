/*
 * Tests the data-deal step, which lists pre-clear rows for a registrar, product and business flag
 * once settlement is finished. FinishedWithTheFirstRegistrar sets FlowStatus to Finshed before
 * choosing registrar 05, then waits until a product is picked; the later tests start from that
 * state. Queries are awaited by polling IsActive, and registrar changes by polling
 * ProdCodeRefresh.
 */
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Flow;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class DataDealFlowTests
{
    [Fact]
    public async Task DelayedThenExecutingPreClearRowsShowOnceSettlementIsFinished()
    {
        var flow = (OFundDataDealFlow)TestHost.Flow(Constant.FLOW_OFUND_DATA_DEAL);
        Assert.True(flow.Open());
        // Unlike the check step's list, this registrar list has no all entry; the business flags
        // are the same instance as FlowDetailContext.BusinessFlag.
        Assert.Equal(new[] { "05", "18", "98" }, flow.ProdExchArgInfos.Select(r => r.ProdtaNo));
        Assert.Same(FlowDetailContext.BusinessFlag, flow.BusinessFlagList);
        Assert.Equal(20261211, flow.DelayDate);

        // Index 2 is chosen and then index 0 inside WhileTheServerWaits; the products asserted
        // below are registrar 05's, the later choice.
        TestHost.WhileTheServerWaits(() =>
        {
            flow.ProdtaNo = flow.ProdExchArgInfos[2];
            flow.ProdtaNo = flow.ProdExchArgInfos[0];
        });
        await TestHost.Until(() => !flow.ProdCodeRefresh && flow.ProdCode != null);
        Assert.Equal(new[] { "P0501", "P0502" }, flow.ProdCodeList.Select(p => p.ProdCode));
        Assert.Equal("P0501", flow.ProdCode.ProdCode);
        flow.BusinessFlag = flow.BusinessFlagList.First(f => f.Key == 44124);

        var notices = TestHost.Notices();
        // While FlowStatus is not Finshed, the query only raises the notice asking for settlement
        // to finish first, and DataSource stays empty.
        flow.QueryCommand.Execute(null);
        Assert.Contains("请在清算处理完成后进行延迟交收处理！", notices.ToString());
        Assert.Empty(flow.DataSource);

        flow.FlowStatus = FlowStatus.Finshed;
        // Each expected line is IsPre, AffirmDate, SumBalance, node, registrar, product and flag;
        // the row with IsPre True comes before the row with IsPre False.
        var rows = new[] { "True 20261209 50000 1 一号登记机构 稳健理财一号 理财销售赎回", "False 20261210 80000 1 一号登记机构 稳健理财一号 理财销售赎回" };
        flow.QueryCommand.Execute(null);
        await TestHost.Until(() => !flow.IsActive);
        Assert.Equal(rows, Rows(flow));

        // The registrar changes while the query runs: the query keeps the selections it began with.
        TestHost.WhileTheServerWaits(() =>
        {
            flow.QueryCommand.Execute(null);
            flow.ProdtaNo = flow.ProdExchArgInfos[1];
        });
        await TestHost.Until(() => !flow.IsActive && !flow.ProdCodeRefresh);
        Assert.Equal(rows, Rows(flow));
    }

    [Fact]
    public async Task AQueryRunningWhenTheStepClosesEndsInTheRowsItBeganWith()
    {
        var flow = await FinishedWithTheFirstRegistrar();
        flow.BusinessFlag = flow.BusinessFlagList.First(f => f.Key == 44124);

        // Keeps the DataSource instance from before this query; after Close during the query it
        // still holds two rows.
        var rows = flow.DataSource;
        TestHost.WhileTheServerWaits(() =>
        {
            flow.QueryCommand.Execute(null);
            flow.Close();
        });
        await TestHost.Until(() => !flow.IsActive);
        Assert.Equal(2, rows.Count);
    }

    [Fact]
    public async Task AQueryWithoutAProductIsRefused()
    {
        var flow = await FinishedWithTheFirstRegistrar();
        // With ProdCode cleared, QueryCommand refuses with a notice and the step never becomes
        // active.
        flow.ProdCode = null;

        var notices = TestHost.Notices();
        flow.QueryCommand.Execute(null);
        Assert.Contains("请选择产品代码！", notices.ToString());
        Assert.False(flow.IsActive);
    }

    /// <summary>
    /// The step opened and finished, with the first registrar chosen and its products loaded.
    /// </summary>
    private static async Task<OFundDataDealFlow> FinishedWithTheFirstRegistrar()
    {
        var flow = (OFundDataDealFlow)TestHost.Flow(Constant.FLOW_OFUND_DATA_DEAL);
        flow.Open();
        flow.FlowStatus = FlowStatus.Finshed;
        flow.ProdtaNo = flow.ProdExchArgInfos[0];
        // Waits on ProdCode only, because choosing a registrar loads its products and selects one.
        await TestHost.Until(() => flow.ProdCode != null);
        return flow;
    }

    private static IEnumerable<string> Rows(OFundDataDealFlow flow)
    {
        return flow.DataSource.Select(r => $"{r.IsPre} {r.AffirmDate} {r.SumBalance} {r.SettNodeId} {r.ProdtaName} {r.ProdName} {r.BusinessFlagCN}");
    }
}
