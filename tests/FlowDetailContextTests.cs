/*
 * Calls FlowDetailContext's static queries and node matching directly, using the menu id of
 * TestHost's batch. The queries return task results whose Result, IsError and ErrorInfo are
 * checked against the server data. The matching tests build their nodes and rules by hand, so they
 * do not depend on that data.
 */
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class FlowDetailContextTests
{
    private readonly int menuId = TestHost.Batch().MenuId;

    [Fact]
    public void RegistrarsProductsAndNodeRulesComeFromTheServer()
    {
        var registrars = (ITaskResult<IList<ProdExchArgInfo>>)FlowDetailContext.ProdExchArgInfoQuery("V1", menuId);
        Assert.Equal(new[] { "05 一号登记机构 1", "18 二号登记机构 1", "98 三号登记机构 2" },
            registrars.Result.Select(r => $"{r.ProdtaNo} {r.ProdtaName} {r.SettlefileType}"));

        var products = FlowDetailContext.QueryProdCode(menuId, "V1", "05");
        Assert.Equal(new[] { "05 P0501 稳健理财一号", "05 P0502 稳健理财二号" },
            products.Result.Select(p => $"{p.ProdTaNo} {p.ProdCode} {p.ProdName}"));

        var rules = FlowDetailContext.QueryPrdNodeRule(menuId);
        // Each rule maps a registrar range written with ? wildcards to a settle node: 0? to 4?
        // goes to node 1, and 5? to 9? goes to node 2.
        Assert.Equal(new[] { "1 0? 4? 1", "1 5? 9? 2" },
            rules.Result.Select(r => $"{r.NodeRule} {r.StartValue} {r.EndValue} {r.SettNode}"));
    }

    [Fact]
    public void AVersionWithoutRegistrarsIsAnError()
    {
        var result = FlowDetailContext.ProdExchArgInfoQuery("V9", menuId);
        Assert.True(result.IsError);
        Assert.Equal("交易参数配置为空", result.ErrorInfo);
    }

    [Fact]
    public void TheNodeIsTheOneOfTheFirstRuleOfTheRegistrarsLengthThatHoldsIt()
    {
        var nodes = new[] { new SettNode { NodeId = 1 }, new SettNode { NodeId = 2 } };
        var rules = new[] { Rule("0?", "4?", 1), Rule("5?", "9?", 2), Rule("A00", "Z99", 3), Rule("00", "99", 2) };
        // 05 falls in 0? to 4?, giving node 1, even though it also fits the later 00 to 99 rule.
        // 98 falls in 5? to 9?, giving node 2. B05 fits only A00 to Z99, whose node 3 is missing
        // from nodes, so the result is null. 0005 has four characters, and no rule has that
        // length.
        Assert.Equal(1, FlowDetailContext.MatchPrdNodeByTa(nodes, rules, "05").NodeId);
        Assert.Equal(2, FlowDetailContext.MatchPrdNodeByTa(nodes, rules, "98").NodeId);
        Assert.Null(FlowDetailContext.MatchPrdNodeByTa(nodes, rules, "B05"));
        Assert.Null(FlowDetailContext.MatchPrdNodeByTa(nodes, rules, "0005"));
    }

    [Fact]
    public void WildcardsMatchAnyCharacterAndLengthComesFirst()
    {
        // ? matches any character, so 12?4 equals 1234; otherwise characters compare in order. A
        // shorter string sorts before a longer one whatever its characters, so ZZ comes before
        // AAA. Two nulls give -1, and a string against null gives 1.
        Assert.Equal(0, FlowDetailContext.CompareStringWithWildcard("12?4", "1234"));
        Assert.Equal(-1, FlowDetailContext.CompareStringWithWildcard("1204", "12?5"));
        Assert.Equal(1, FlowDetailContext.CompareStringWithWildcard("B0", "A?"));
        Assert.Equal(-1, FlowDetailContext.CompareStringWithWildcard("ZZ", "AAA"));
        Assert.Equal(-1, FlowDetailContext.CompareStringWithWildcard(null, null));
        Assert.Equal(1, FlowDetailContext.CompareStringWithWildcard("A", null));
    }

    private static PrdNodeRule Rule(string start, string end, int node)
    {
        return new PrdNodeRule { StartValue = start, EndValue = end, SettNode = node };
    }
}
