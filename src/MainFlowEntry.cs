/*
 * Maps a step's BusinFlowId to a new flow object bound to the given batch and step, using the flow
 * id constants as switch cases. Each call builds a fresh flow instance.
 */
using PELVORIO.Plugins.SettleDomain.Interface;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Flow;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT
{
    public class MainFlowEntry : IFlowEntry
    {
        public IFlow GetFlowModel(IBatch batch, StepInfo step)
        {
            IFlow flow = null;
            // The match is an exact, case-sensitive string comparison against the Constant values.
            // Any other id, including null, falls to default and the method returns null, so
            // callers must handle a missing flow.
            switch (step.BusinFlowId)
            {
                case Constant.FLOW_OFUND_DATA_CHECK:
                    flow = new OFundDataCheckFlow(batch, step);
                    break;
                case Constant.FLOW_OFUND_DATA_DEAL:
                    flow = new OFundDataDealFlow(batch, step);
                    break;
                case Constant.FLOW_OFUND_DATA_EXPORT:
                    flow = new OFundDataExportFlow(batch, step);
                    break;
                case Constant.FLOW_OFCASH_DATA_SYNC:
                    flow = new OFCashDataSyncFlow(batch, step);
                    break;
                case Constant.FLOW_OFCASH_CALC:
                    flow = new OFCashCalcFlow(batch, step);
                    break;
                case Constant.FLOW_OFCASH_CALC_AFTER:
                    flow = new OFCashCalcAfterFlow(batch, step);
                    break;
                case Constant.FLOW_OFCASH_FAST_GET:
                    flow = new OFCashFastGetFlow(batch, step);
                    break;
                default:
                    break;
            }
            return flow;
        }
    }
}
