/*
 * Lets the flow step go on only when no check result's text contains the fixed
 * clearing-flow-check-failure phrase. A single match stops the step, and an empty list lets it
 * continue.
 */
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Flow
{
    class OFCashCalcAfterFlow : FlowDetailDefault
    {
        public OFCashCalcAfterFlow(IBatch batch, StepInfo step) : base(batch, step)
        { }

        protected override bool CheckFlowContinue(IList<CheckFlowModel> checkFlowResult)
        {
            return checkFlowResult.FirstOrDefault(i => i.CheckResult.Contains("清算流程检查失败")) == null;
        }
    }
}
