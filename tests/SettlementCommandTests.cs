/*
 * Runs the commands of FlowDetailContext.CommandManager directly. Each test changes server data
 * and reads it back through the matching query command, or reads the error the change returns. Run
 * returns the result captured by its callback, so it depends on ExecuteSync calling the callback
 * before it returns, as WorkCommand does.
 */
using PELVORIO.Plugins.UfpSettleFlowDetail.HT;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using PELVORIO.Wpf.Core.Threading;
using System.Linq;
using Xunit;

/// <summary>
/// The server calls that run after a dialog or a confirm box: the settle-date change, the pre-unfreeze and the delayed settlement.
/// </summary>
public class SettlementCommandTests
{
    private readonly int menuId = TestHost.Batch().MenuId;

    private static CommandManager Commands
    {
        get { return FlowDetailContext.CommandManager; }
    }

    [Fact]
    public void AChangedSettleDateShowsInTheNextQueryBesideTheOriginal()
    {
        Assert.False(Run(Commands.SettlementUpdateCommand, new SettlementUpdateRequest { MenuId = menuId, ProdtaNo = "18", ProdCode = "P1801", BusinessFlag = 44143, InitDate = 20261211, SettleDate = 20261218 }).IsError);

        var row = Run(Commands.SettlementQueryCommand, new SettlementQueryRequest { MenuId = menuId, ProdTaNo = "18", ProdCode = "P1801", EnBusinessFlag = "44143", PageNo = 1, PageSize = 10 }).Result.Single();
        // After the update, the queried row shows the new settle date beside the original one.
        Assert.Equal((20261218, 20261215), (row.FundSettleDate, row.OrigFundSettleDate));
    }

    [Fact]
    public void PreUnfreezeReleasesAnExistingRecordOnly()
    {
        Assert.False(Run(Commands.FundPreUnFrozenCommand, new FundPreUnFrozenRequest { MenuId = menuId, ProdtaNo = "05", ProdCode = "P0502", BusinessFlag = 44142 }).IsError);

        // This product and flag have no pre-unfreeze record, so the call fails and the server's
        // message arrives in ErrorMessage.
        var missing = Run(Commands.FundPreUnFrozenCommand, new FundPreUnFrozenRequest { MenuId = menuId, ProdtaNo = "05", ProdCode = "P0501", BusinessFlag = 44143 });
        Assert.True(missing.IsError);
        Assert.Equal("record not found", missing.ErrorMessage);
    }

    [Fact]
    public void ADelayedSettlementShowsAsDelayedOnItsNodeOnly()
    {
        // Registrar 18 fits the 0? to 4? rule, which maps to node 1, so a delay sent to target
        // system 2 is refused and the same delay sent to system 1 succeeds.
        var elsewhere = Run(Commands.PrdPreClearDealCommand, new PrdPreClearDealRequest { MenuId = menuId, TargetSystemId = 2, SettleDate = 20261211, ProdtaNo = "18", ProdCode = "P1801", BusinessFlag = 44142, DelayCount = 2 });
        Assert.True(elsewhere.IsError);
        Assert.False(Run(Commands.PrdPreClearDealCommand, new PrdPreClearDealRequest { MenuId = menuId, TargetSystemId = 1, SettleDate = 20261211, ProdtaNo = "18", ProdCode = "P1801", BusinessFlag = 44142, DelayCount = 2 }).IsError);

        // With ActionIn 1 the query returns the single delayed row with its balance; with ActionIn
        // 0 and the same keys it returns nothing.
        var delayed = Run(Commands.PrdPreClearQueryCommand, new PrdPreClearQueryRequest { MenuId = menuId, ActionIn = 1, SettleDate = 20261211, ProdtaNo = "18", ProdCode = "P1801", BusinessFlag = 44142 }).Result;
        Assert.Equal(30000, delayed.Single().SumBalance);
        Assert.Empty(Run(Commands.PrdPreClearQueryCommand, new PrdPreClearQueryRequest { MenuId = menuId, ActionIn = 0, SettleDate = 20261211, ProdtaNo = "18", ProdCode = "P1801", BusinessFlag = 44142 }).Result);
    }

    private static WorkResult<T> Run<TRequest, T>(IWorkCommand<TRequest, T> command, TRequest request)
    {
        // If the callback never ran, result would stay null and the tests would fail on
        // dereferencing it.
        WorkResult<T> result = null;
        command.ExecuteSync(request, r => result = r);
        return result;
    }
}
