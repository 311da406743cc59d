/*
 * Gives the OperatorConfig folder under the program's base directory, ending in a separator so
 * file names can be appended directly.
 */
using System;
using System.IO;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Const
{
    public class Consts
    {
        /// <summary>
        /// 操作员配置目录
        /// </summary>
        public static readonly string OPERATOR_CONFIG_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OperatorConfig") + Path.DirectorySeparatorChar;
    }
}
