/*
 * Holds shared static lookup lists and a CommandManager for the settlement flow views, and wraps
 * three synchronous query commands so each one returns an ITaskResult with IsError and ErrorInfo
 * filled from the command response. The static constructor builds the fixed lists, loads
 * PayKindList from a system dictionary and creates the CommandManager, so every query method
 * depends on that construction having succeeded. MatchPrdNodeByTa works with the rules
 * QueryPrdNodeRule returns: it picks the first rule whose range, compared by
 * CompareStringWithWildcard, holds a TA number, then returns the settlement node that rule names.
 */
using PELVORIO.Framework;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model;
using PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Request;
using System;
using System.Collections.Generic;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT
{
    public class FlowDetailContext
    {
        /// <summary>
        /// Runs once, before the first use of any static member; if the dictionary lookup or the
        /// CommandManager creation throws here, the type fails to initialize and every later access
        /// to it throws as well.
        /// </summary>
        static FlowDetailContext()
        {
            CreditTypeList = new List<KeyValue<char, string>>()
            {
                new KeyValue<char, string>('0', "两边一致"),
                new KeyValue<char, string>('1', "TA单边"),
                new KeyValue<char, string>('2', "柜台单边"),
                new KeyValue<char, string>('3', "两方不一致")
            };

            BusinessFlag = new List<KeyValue<int, string>>()
            {
                new KeyValue<int, string>(44124, "理财销售赎回"),
                new KeyValue<int, string>(44142, "理财销售强赎"),
                new KeyValue<int, string>(44143, "理财销售分红"),
                new KeyValue<int, string>(44150, "理财销售清盘"),
                new KeyValue<int, string>(44151, "理财销售终止"),
                new KeyValue<int,string>(44330,"理财销售认购成立"),
                new KeyValue<int,string>(44711,"理财销售转让卖出")
            };
            DealStatusList = new List<KeyValue<char, string>>()
            {
                new KeyValue<char, string>('!', "全部"),
                new KeyValue<char, string>('0', "未解冻"),
                new KeyValue<char, string>('1', "已解冻"),
            };
            // PayKindList is filled only when dictionary entry 40500 returns at least one item; a
            // null or empty result leaves it null rather than an empty list.
            var dictionary = PelvorioContext.UfcDic.GetSysDictionaryByDictEntry("40500", null);
            if (dictionary?.Count > 0)
            {
                PayKindList = new List<KeyValue<char, string>>();
                foreach (var item in dictionary)
                {
                    // Only the first character of each SubEntry becomes the key, so sub-entries
                    // that share a first character give duplicate keys in the list.
                    var entry = new KeyValue<char, string>(item.SubEntry[0], item.DictPrompt);
                    PayKindList.Add(entry);
                }
            }
            CommandManager = new CommandManager(PelvorioContext.ApiHandler);
        }

        public static List<KeyValue<char, string>> CreditTypeList { get; private set; }

        public static List<KeyValue<char, string>> DealStatusList { get; private set; }

        public static List<KeyValue<int, string>> BusinessFlag { get; private set; }

        public static List<KeyValue<char, string>> PayKindList { get; private set; }
        public static CommandManager CommandManager { get; private set; }

        /// <summary>
        /// The command callback fills result. A successful response with an empty list becomes an
        /// error here, while QueryProdCode and QueryPrdNodeRule pass any successful list through.
        /// The declared return type is the non-generic ITaskResult, so a caller needs the generic
        /// interface to reach the list.
        /// </summary>
        public static ITaskResult ProdExchArgInfoQuery(string versionNo, int menuid)
        {
            ITaskResult<IList<ProdExchArgInfo>> result = new TaskResult<IList<ProdExchArgInfo>>();
            CommandManager.ProdExchArgQueryCommand.ExecuteSync(new ProdExchArgQueryRequest()
            {
                MenuId = menuid,
                VersionNo = versionNo
            }, res =>
            {
                result.IsError = res.IsError;
                if (!res.IsError)
                {
                    // The null-conditional makes a null list compare unequal to 0, so a null
                    // Result is not treated as empty and is copied through with IsError false.
                    if (res.Result?.Count == 0)
                    {
                        result.ErrorInfo = "交易参数配置为空";
                        result.IsError = true;
                        return;
                    }
                    result.Result = res.Result;
                }
                else
                {
                    // Error text joins the message and the path with one space, e.g. message "X"
                    // and path "Y" give "X Y"; the other two queries use the same format.
                    result.ErrorInfo = $"{res.ErrorMessage} {res.ErrorPath}";
                }
            });

            return result;
        }

        /// <summary>
        /// 查询产品代码信息
        /// </summary>
        /// <param name="prodtaNo"></param>
        /// <param name="prodcode"></param>
        /// <param name="versionNo">版本号</param>
        /// <returns></returns>
        public static ITaskResult<IList<ProdCodeInfo>> QueryProdCode(int menuid, string versionNo, string prodtaNo = "", string prodcode = "")
        {
            // The empty defaults for prodtaNo and prodcode are sent to the command unchanged, and
            // a successful list is returned as it is, empty or not.
            ITaskResult<IList<ProdCodeInfo>> result = new TaskResult<IList<ProdCodeInfo>>();

            CommandManager.ProdCodeQueryCommand.ExecuteSync(new ProdCodeQueryRequest()
            {
                MenuId = menuid,
                ProdCode = prodcode,
                ProdTaNo = prodtaNo,
                VersionNo = versionNo,
            }, res =>
            {
                result.IsError = res.IsError;
                if (!res.IsError)
                {
                    result.Result = res.Result;
                }
                else
                {
                    result.ErrorInfo = $"{res.ErrorMessage} {res.ErrorPath}";
                }
            });

            return result;
        }

        /// <summary>
        /// 查询产品节点规则列表
        /// </summary>
        /// <param name="menuid"></param>
        /// <returns></returns>
        public static ITaskResult<IList<PrdNodeRule>> QueryPrdNodeRule(int menuid)
        {
            ITaskResult<IList<PrdNodeRule>> result = new TaskResult<IList<PrdNodeRule>>();

            CommandManager.PrdNodeRuleQueryCommand.ExecuteSync(new PrdNodeRuleQueryRequest()
            {
                MenuId = menuid
            }, res =>
            {
                result.IsError = res.IsError;
                if (!res.IsError)
                {
                    result.Result = res.Result;
                }
                else
                {
                    result.ErrorInfo = $"{res.ErrorMessage} {res.ErrorPath}";
                }
            });

            return result;
        }

        /// <summary>
        /// Works in two passes. It first scans the rules in order and keeps the first one whose
        /// StartValue has the same length as prodtaNo and whose range holds prodtaNo, with both
        /// ends inclusive and wildcards matching any character. It then returns the node whose
        /// NodeId equals that rule's SettNode. It returns null when no rule matches or no node has
        /// that id. Example: prodtaNo "A5" against StartValue "A1" compares as 1 and against
        /// EndValue "A9" as -1, so the rule matches.
        /// </summary>
        public static SettNode MatchPrdNodeByTa(IEnumerable<SettNode> settNodes, IEnumerable<PrdNodeRule> prdNodeRules, string prodtaNo)
        {
            PrdNodeRule prdNodeRule = null;
            foreach (var rule in prdNodeRules)
            {
                // Only the length of StartValue is checked; an EndValue of a different length
                // makes the upper-bound comparison decide by length alone.
                int ruleLen = rule.StartValue.Length;
                if (prodtaNo.Length == ruleLen)
                {
                    if (CompareStringWithWildcard(prodtaNo, rule.StartValue) >= 0
                        && CompareStringWithWildcard(prodtaNo, rule.EndValue) <= 0)
                    {
                        prdNodeRule = rule;
                        break;
                    }
                }
            }

            if (prdNodeRule != null)
            {
                foreach (var item in settNodes)
                {
                    if (item.NodeId == prdNodeRule.SettNode)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Orders two strings character by character and skips any position where either side holds
        /// the wildcard, so "12?4" and "1234" compare as 0. A null left side is checked first, so
        /// two nulls give -1. Strings of different length are ordered by length alone, so "9" sorts
        /// before "10".
        /// </summary>
        public static int CompareStringWithWildcard(string left, string right, char wildcard = '?')
        {
            if (left == null)
            {
                return -1;
            }
            else if (right == null)
            {
                return 1;
            }
            else if (left.Length != right.Length)
            {
                return left.Length.CompareTo(right.Length);
            }

            for (int i = 0; i < left.Length; i++)
            {
                char leftChar = left[i];
                char rightChar = right[i];

                // Characters are compared by their UTF-16 code values and not by culture, so 'B'
                // (66) sorts before 'a' (97).
                if (leftChar != wildcard && rightChar != wildcard)
                {
                    if (leftChar < rightChar)
                    {
                        return -1;
                    }
                    else if (leftChar > rightChar)
                    {
                        return 1;
                    }
                }
            }

            // Reached when every position without a wildcard is equal, including when both strings
            // are empty.
            return 0;
        }

    }
}
