using PELVORIO.Plugins.SettleDomain.Model;
using System.Collections.Generic;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    /// <summary>
    /// 批量查询数据处理
    /// </summary>
    public delegate ITaskResult<IList<T>> QueryDataHandler<T>(object sender, int nodeId, byte[] clob);

    /// <summary>
    /// 查询行号范围
    /// </summary>
    public delegate ITaskResult<IList<int>> QueryIndexHandler(object sender, int nodeId, int beginIndex, int endIndex);

    /// <summary>
    /// 查询最大行号
    /// </summary>
    public delegate ITaskResult<int> QueryMaxIndexHandler(object sender, int nodeId);
}
