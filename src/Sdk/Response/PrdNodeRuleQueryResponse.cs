/*
 * Collects node rules from a reply. Each call to the unpacker overload of Parser reads one record
 * and appends a PrdNodeRule, so the list grows by one per call.
 */
using System.Collections.Generic;
using TORREBEX.Communication;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Wpf.Core.Sdk;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response
{
    public class PrdNodeRuleQueryResponse : IResponse
    {
        public PrdNodeRuleQueryResponse()
        {
            PrdNodeRules = new List<PrdNodeRule>();
        }

        /// <summary>
        /// Created empty in the constructor and only settable inside the class. It is therefore
        /// never null, and callers get an empty list when no record is parsed.
        /// </summary>
        public List<PrdNodeRule> PrdNodeRules { get; private set; }

        public void Parser(object info)
        {
            
        }

        public void Parser(IT2UnPacker unpacker)
        {
            var prdNodeRule = new PrdNodeRule
            {
                NodeRule = unpacker.GetChar("node_match_rule"),
                StartValue = unpacker.GetStr("start_config_str"),
                EndValue = unpacker.GetStr("end_config_str"),
                SettNode = unpacker.GetInt("node_id")
            };
            PrdNodeRules.Add(prdNodeRule);
        }
    }
}
