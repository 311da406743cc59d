/*
 * Checks that TestHost.Flow maps each step-id constant to its flow type, and tests the continue
 * rule and the extra columns of particular flows. Results wraps strings as CheckFlowModel check
 * results, which are what CanContinue judges.
 */
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT;
using System.Linq;
using Xunit;

public class FlowTests
{
    [Theory]
    [InlineData(Constant.FLOW_OFUND_DATA_CHECK, "OFundDataCheckFlow")]
    [InlineData(Constant.FLOW_OFUND_DATA_DEAL, "OFundDataDealFlow")]
    [InlineData(Constant.FLOW_OFUND_DATA_EXPORT, "OFundDataExportFlow")]
    [InlineData(Constant.FLOW_OFCASH_DATA_SYNC, "OFCashDataSyncFlow")]
    [InlineData(Constant.FLOW_OFCASH_CALC, "OFCashCalcFlow")]
    [InlineData(Constant.FLOW_OFCASH_CALC_AFTER, "OFCashCalcAfterFlow")]
    [InlineData(Constant.FLOW_OFCASH_FAST_GET, "OFCashFastGetFlow")]
    public void EachStepGetsItsFlow(string stepId, string flow)
    {
        Assert.Equal(flow, TestHost.Flow(stepId).GetType().Name);
    }

    [Fact]
    public void AnUnknownStepGetsNoFlow()
    {
        // An id that matches no step constant gives null rather than throwing.
        Assert.Null(TestHost.Flow("ofunddatacheck"));
    }

    [Theory]
    [InlineData(Constant.FLOW_OFCASH_DATA_SYNC)]
    [InlineData(Constant.FLOW_OFCASH_CALC)]
    [InlineData(Constant.FLOW_OFCASH_CALC_AFTER)]
    public void CashStepsStopOnAFailedCheck(string stepId)
    {
        var flow = TestHost.Flow(stepId);
        // A cash step continues when the results hold a completed item, but stops when any result
        // reports a failed flow check, even next to a completed sync.
        Assert.True(flow.CanContinue(Results("资金同步完成", "[赎回订单生成]已完成")));
        Assert.False(flow.CanContinue(Results("资金同步完成", "节点1清算流程检查失败")));
    }

    [Fact]
    public void FastGetStopsOnceRedemptionOrdersAreGenerated()
    {
        var flow = TestHost.Flow(Constant.FLOW_OFCASH_FAST_GET);
        // Fast get works the other way round: a failed check lets it continue, while a completed
        // redemption-order result stops it.
        Assert.True(flow.CanContinue(Results("清算流程检查失败")));
        Assert.False(flow.CanContinue(Results("资金同步完成", "[赎回订单生成]已完成")));
    }

    [Fact]
    public void ExportStepAppendsItsFiveColumnsInOrder()
    {
        // Each line is ordinal, header, binding field, sort member path and cell template key; an
        // empty part leaves a double space.
        var columns = TestHost.Flow(Constant.FLOW_OFUND_DATA_EXPORT).AppendColumns;
        Assert.Equal(new[]
        {
            "1 子流程 SubFlowName  ",
            "2 历时 ExecuteTimeStr ExecuteTime ",
            "3 进度  SubFlowProgress ProgressTemplate",
            "4 文件路径 SubFlowParam.FullPath  ",
            "5 子流程消息  SubFlowFormatData SubFlowInfoTemplate"
        }, columns.Select(c => $"{c.Ordinal} {c.Header} {c.BindingField} {c.SortMemberPath} {c.CellTempKey}"));
    }

    private static CheckFlowModel[] Results(params string[] results)
    {
        return results.Select(r => new CheckFlowModel { CheckResult = r }).ToArray();
    }
}
