using PELVORIO.Framework;
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT;
using PELVORIO.Wpf.Core.Sdk;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does the host's part for the tests: the back end over the sample data, the batch, the notices.
/// </summary>
static class TestHost
{
    static TestHost()
    {
        PelvorioContext.ApiHandler = new ApiHandler(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backend.xml"));
    }

    public static Batch Batch()
    {
        return new Batch();
    }

    public static IFlow Flow(string stepId)
    {
        return new MainFlowEntry().GetFlowModel(Batch(), new StepInfo { BusinFlowId = stepId, FlowName = stepId });
    }

    /// <summary>
    /// The notices shown from now on.
    /// </summary>
    public static StringWriter Notices()
    {
        var notices = new StringWriter();
        Console.SetOut(notices);
        return notices;
    }

    /// <summary>
    /// Runs the action while the server answers nothing, as a busy server would: every request that it
    /// starts is answered only after it has returned.
    /// </summary>
    public static void WhileTheServerWaits(Action action)
    {
        const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
        var backend = typeof(ApiHandler).GetField("backend", field).GetValue(PelvorioContext.ApiHandler);
        lock (backend.GetType().GetField("tables", field).GetValue(backend))
        {
            action();
        }
    }

    /// <summary>
    /// Waits until done, looking first after a pause, by which the server's answers to what was just
    /// started have all come in.
    /// </summary>
    public static async Task Until(Func<bool> done)
    {
        for (int i = 0; i < 500; i++)
        {
            await Task.Delay(20);
            if (done())
            {
                break;
            }
        }
        Assert.True(done());
    }
}
