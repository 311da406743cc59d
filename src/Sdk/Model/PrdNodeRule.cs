/*
 * One node rule row; PrdNodeRuleQueryResponse fills each of its four properties from a returned
 * record.
 */
namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model
{
    public class PrdNodeRule
    {
        public char NodeRule { get; set; }

        public int SettNode { get; set; }

        public string StartValue { get; set; }

        public string EndValue { get; set; }
    }
}
