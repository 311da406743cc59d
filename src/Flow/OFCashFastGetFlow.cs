/*
 * Stops the flow step when any check result's text contains the fixed phrase reporting that
 * redemption-order generation is already completed. Otherwise, including when the list is empty,
 * the step is allowed to continue.
 */
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Flow
{
    class OFCashFastGetFlow : FlowDetailDefault
    {
        public OFCashFastGetFlow(IBatch batch, StepInfo step) : base(batch, step)
        { }
        protected override bool CheckFlowContinue(IList<CheckFlowModel> checkFlowResult)
        {
            if (checkFlowResult.FirstOrDefault(i => i.CheckResult.Contains("[赎回订单生成]已完成")) != null)
            {
                return false;
            }
            return true;
        }
    }
}
