/*
 * Wraps settlement and stock/fund check back-end functions as work commands. Each command's
 * delegate passes the request object to the shared ApiHandler and lifts one field out of the typed
 * response. Query commands return that field, such as a row list, an index list, a maximum index
 * or a record count. Action commands ignore the response and return a fixed number. The check
 * commands pass a timeout built from the request's RealFuncTimeOut plus TimeOutAppend, together
 * with four -1 arguments, while the rest call the single-argument Execute overload.
 */
using System.Collections.Generic;
using PELVORIO.Wpf.Core.Sdk;
using PELVORIO.Wpf.Core.Threading;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Response;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Response;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk
{
    public class CommandManager
    {
        /// <summary>
        /// Handler shared by every command built here; it is set once in the constructor and
        /// captured by all delegates.
        /// </summary>
        ApiHandler apiHandle;
        /// <summary>
        /// Added to the request's RealFuncTimeOut in the commands that pass a timeout, so a request
        /// with RealFuncTimeOut 30000 is sent with 40000; the sum is cast to uint.
        /// </summary>
        public const int TimeOutAppend = 10000;
        public CommandManager(ApiHandler apiHandle)
        {
            this.apiHandle = apiHandle;
        }

        /// <summary>
        /// Every getter in this class builds a new WorkCommand on each read, so two reads of the
        /// same property give distinct command objects.
        /// </summary>
        public IWorkCommand<PrdStockCheckRequest, List<PrdStockCheck>> PrdStockCheckQueryCommand
        {
            get
            {
                return new WorkCommand<PrdStockCheckRequest, List<PrdStockCheck>>((o) =>
                {
                    // Returns only the PrdStockChecks list of the response; the timeout argument
                    // is the request's own timeout widened by TimeOutAppend.
                    return this.apiHandle.Execute<PrdStockCheckResponse>(o, (uint)(o.RealFuncTimeOut + TimeOutAppend), -1, -1, -1, -1).PrdStockChecks;
                });
            }
        }

        public IWorkCommand<PrdStockCheckIndexRequest, List<int>> PrdStockCheckIndexQueryCommand
        {
            get
            {
                return new WorkCommand<PrdStockCheckIndexRequest, List<int>>((o) =>
                {
                    // Only the Indices list is returned; the response's Parser adds to it, so it
                    // holds the index numbers in the order they were parsed.
                    return this.apiHandle.Execute<PrdStockCheckIndexResponse>(o, (uint)(o.RealFuncTimeOut + TimeOutAppend), -1, -1, -1, -1).Indices;
                });
            }
        }

        public IWorkCommand<PrdStockCheckMaxIndexRequest, int> PrdStockCheckMaxIndexQueryCommand
        {
            get
            {
                return new WorkCommand<PrdStockCheckMaxIndexRequest, int>((o) =>
                {
                    return this.apiHandle.Execute<PrdStockCheckMaxIndexResponse>(o, (uint)(o.RealFuncTimeOut + TimeOutAppend), -1, -1, -1, -1).MaxIndex;
                });
            }
        }

        public IWorkCommand<PrdStockAdjustRequest, int> PrdStockAdjustCommand
        {
            get
            {
                return new WorkCommand<PrdStockAdjustRequest, int>((o) =>
                {
                   // The NoReturnResponse result is discarded, and the command returns 1 once
                   // Execute has returned.
                   this.apiHandle.Execute<NoReturnResponse>(o, (uint)(o.RealFuncTimeOut + TimeOutAppend), -1, -1, -1, -1);
                    
                    return 1;
                });
            }
        }

        public IWorkCommand<PrdFundCheckRequest, List<PrdFundCheck>> PrdFundCheckQueryCommand
        {
            get
            {
                return new WorkCommand<PrdFundCheckRequest, List<PrdFundCheck>>((o) =>
                {
                    return this.apiHandle.Execute<PrdFundCheckResponse>(o, (uint)(o.RealFuncTimeOut + TimeOutAppend), -1, -1, -1, -1).PrdFundChecks;
                });
            }
        }

        //批量交收日计息调整查询
        public IWorkCommand<PrdFundCheckIndexRequest, IList<int>> PrdFundCheckIndexQueryCommand
        {
            get
            {
                return new WorkCommand<PrdFundCheckIndexRequest, IList<int>>((o) =>
                {
                    // The response holds Indices as List<int>, but this command exposes it as
                    // IList<int>.
                    return this.apiHandle.Execute<PrdFundCheckIndexResponse>(o, (uint)(o.RealFuncTimeOut + TimeOutAppend), -1, -1, -1, -1).Indices;
                });
            }
        }
        ///  批量交收日计息调整查询
        public IWorkCommand<PrdFundCheckMaxIndexRequest, int> PrdFundCheckMaxIndexQueryCommand
        {
            get
            {
                return new WorkCommand<PrdFundCheckMaxIndexRequest, int>((o) =>
                {
                    return this.apiHandle.Execute<PrdFundCheckMaxIndexResponse>(o, (uint)(o.RealFuncTimeOut + TimeOutAppend), -1, -1, -1, -1).MaxIndex;
                });
            }
        }
        ///  查询交收记录
        public IWorkCommand<SettlementQueryRequest, List<SettlementInfo>> SettlementQueryCommand
        {
            get
            {
                return new WorkCommand<SettlementQueryRequest, List<SettlementInfo>>((o) =>
                {
                    // Uses the Execute overload without the timeout arguments, unlike the check
                    // commands above.
                    return this.apiHandle.Execute<SettlementQueryResponse>(o).SettlementInfos;
                });
            }
        }
        ///  查询交收记录 明细
        public IWorkCommand<SettlementQueryRecordCountRequest, int> SettlementQueryRecordCountCommand
        {
            get
            {
                return new WorkCommand<SettlementQueryRecordCountRequest, int>((o) =>
                {
                    return this.apiHandle.Execute<SettlementQueryRecordCountResponse>(o).RecordCount;
                });
            }
        }
        ///  撤消交收
        public IWorkCommand<SettlementUpdateRequest, int> SettlementUpdateCommand
        {
            get
            {
                return new WorkCommand<SettlementUpdateRequest, int>((o) =>
                {
                    // Nothing is read from the response; the 1 below is returned after Execute
                    // returns.
                    this.apiHandle.Execute<NoReturnResponse>(o);                    
                    return 1;
                });
            }
        }
        ///  查询核心管理人
        public IWorkCommand<ProdExchArgQueryRequest, List<ProdExchArgInfo>> ProdExchArgQueryCommand
        {
            get
            {
                return new WorkCommand<ProdExchArgQueryRequest, List<ProdExchArgInfo>>((o) =>
                {
                    return this.apiHandle.Execute<ProdExchArgQueryResponse>(o).ProdExchArgInfos;
                });
            }
        }
        ///  查询基金管理人下的产品
        public IWorkCommand<ProdCodeQueryRequest,IList<ProdCodeInfo>> ProdCodeQueryCommand
        {
            get
            {
                return new WorkCommand<ProdCodeQueryRequest, IList<ProdCodeInfo>>((o) =>
                {
                    // Returns the ProdCodeInfos collection of the response as IList<ProdCodeInfo>.
                    return this.apiHandle.Execute<ProdCodeQueryResponse>(o).ProdCodeInfos;
                });
            }
        }        

        /// <summary>
        /// 预解冻
        /// </summary>
        public IWorkCommand<FundPreUnFrozenRequest, int> FundPreUnFrozenCommand
        {
            get
            {
                return new WorkCommand<FundPreUnFrozenRequest, int>((o) =>
                {
                    this.apiHandle.Execute<NoReturnResponse>(o);
                    return 1;
                });
            }
        }

        public IWorkCommand<PrdPreClearQueryRequest, List<PrdPreClear>> PrdPreClearQueryCommand
        {
            get
            {
                return new WorkCommand<PrdPreClearQueryRequest, List<PrdPreClear>>((o) => {
                    return this.apiHandle.Execute<PrdPreClearQueryResponse>(o).PrdPreClearList;
                });
            }
        }

        public IWorkCommand<PrdPreClearDealRequest, int> PrdPreClearDealCommand
        {
            get
            {
                return new WorkCommand<PrdPreClearDealRequest, int>((o) =>
                {
                    // This action command returns the constant 0 rather than the 1 used by the
                    // other action commands, so its value carries nothing from the response.
                    this.apiHandle.Execute<NoReturnResponse>(o, (uint)(o.RealFuncTimeOut + TimeOutAppend), -1, -1, -1, -1);
                    return 0;
                });
            }
        }

        public IWorkCommand<PrdNodeRuleQueryRequest, List<PrdNodeRule>> PrdNodeRuleQueryCommand
        {
            get
            {
                return new WorkCommand<PrdNodeRuleQueryRequest, List<PrdNodeRule>>((o) => 
                {
                    // Uses the overload without the timeout arguments and returns the PrdNodeRules
                    // list.
                    return this.apiHandle.Execute<PrdNodeRuleQueryResponse>(o).PrdNodeRules;
                });
            }
        }
    }
}
