/*
 * Pages through records spread over several nodes. Query first gathers, for each node, the set of
 * record index numbers by cutting the node's index range into slices that are queried in parallel.
 * It then flattens the (node, index) pairs into fixed-size pages. Setting CurrentPage packs that
 * page's indexes per node, fetches the rows through QueryData in parallel and fills the observable
 * DataSource. All three delegates must be set before Query. PageSize and Query both rebuild the
 * shared page table from the collected indexes.
 */
using TORREBEX.Communication;
using PELVORIO.Plugins.SettleDomain;
using PELVORIO.Plugins.SettleDomain.Model;
using PELVORIO.Plugins.SettleDomain.Sdk.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Model
{
    public class UftPageManager<T>:BaseNotifyPropertyChanged
    {
        public UftPageManager()
        {
            uftIndex = new SortedList<int, SortedSet<int>>();
            dataSource = new ObservableCollection<T>();
        }
        public QueryDataHandler<T> QueryData { get; set; }
        public QueryIndexHandler QueryIndex { get; set; }
        public QueryMaxIndexHandler QueryMaxIndex { get; set; }
        public IEnumerable<T> DataSource { get { return dataSource; } }
        public bool IsNowLoading
        {
            get { return isNowLoading; }
            set
            {
                isNowLoading = value;
                OnPropertyChanged(nameof(IsNowLoading));
            }
        }
        public int CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                OnPropertyChanged(nameof(CurrentPage));
                this.PageChanged(value);
            }
        }
        public int TotalRecordCount
        {
            get { return totalRecordCount; }
            set
            {
                totalRecordCount = value;
                OnPropertyChanged(nameof(TotalRecordCount));
            }
        }
        public int PageSize
        {
            get { return pageSize; }
            set
            {
                // The pages are rebuilt from the indexes already collected, before the new size is
                // stored. The rows on screen are not reloaded until CurrentPage is set again.
                uftIndexPages = Pagination(value, uftIndex);
                pageSize = value;
                OnPropertyChanged(nameof(PageSize));
            }
        }
        /// <summary>
        /// Returns the first error met, from any node or slice. On success it leaves page 1 loaded
        /// and TotalRecordCount set.
        /// </summary>
        public async Task<ITaskResult> Query(IEnumerable<SettNode> nodes)
        {
            ITaskResult result = new TaskResult();
            if (QueryData == null)
                throw new NotImplementedException("未实现QueryData委托！");
            if (QueryIndex == null)
                throw new NotImplementedException("未实现QueryIndex委托！");
            if (QueryMaxIndex == null)
                throw new NotImplementedException("未实现QueryMaxIndex委托！");
            // Each node gets an empty index set. A repeated NodeId makes SortedList.Add throw.
            Reset(nodes);
            // The node and slice lambdas all capture this total, and it is only changed under the
            // lock on uftIndex.
            int recordCount = 0;
            List<Task<ITaskResult<IList<int>>>> tasks = new List<Task<ITaskResult<IList<int>>>>();
            using (var enu = uftIndex.GetEnumerator())
            {
                while (enu.MoveNext())
                {
                    var item = enu.Current;

                    // There is one task per node. Each node's task waits for its own slice tasks
                    // before merging their results.
                    var task = Task.Run(() =>
                    {
                        var maxIndexResult = QueryMaxIndex(this, item.Key);

                        if (maxIndexResult.IsError)
                        {
                            return new TaskResult<IList<int>>() { IsError = maxIndexResult.IsError, ErrorInfo = maxIndexResult.ErrorInfo };
                        }
                        int maxIndex = maxIndexResult.Result;
                        List<int> indexList;
                        // For example, a maxIndex of 25000 gives the boundaries 0, 10000, 20000
                        // and 25000. These form the slices (0,10000), (10000,20000) and
                        // (20000,25000). A maxIndex of 0 or less yields no slices.
                        PrepareIndexList(maxIndex, out indexList, 10000);
                        var queryTasks = new List<Task<ITaskResult<IList<int>>>>();

                        for (int i = 0; i < indexList.Count - 1; i++)
                        {
                            var begin = indexList[i];
                            var end = indexList[i + 1];

                            var queryTask = Task.Run(() =>
                            {
                                var queryResult = QueryIndex(this, item.Key, begin, end);

                                if (!queryResult.IsError)
                                {
                                    if (queryResult.Result?.Count > 0)
                                    {
                                        // Each slice task adds to the same node's SortedSet and to
                                        // the shared count, so the writes are serialized. The set
                                        // drops repeated indexes, but the count adds every
                                        // returned one.
                                        lock (uftIndex)
                                        {
                                            recordCount += queryResult.Result.Count;

                                            foreach (var res in queryResult.Result)
                                            {
                                                item.Value.Add(res);
                                            }
                                        }
                                    }
                                }

                                return queryResult;
                            });
                            queryTasks.Add(queryTask);
                        }

                        var queryTaskResults = Task.WhenAll(queryTasks).GetAwaiter().GetResult();
                        var finalResult = new List<int>();

                        foreach (var res in queryTaskResults)
                        {
                            // The first failed slice decides the node's result. Indexes from its
                            // other slices are still left in uftIndex.
                            if (res.IsError)
                                return res;
                            finalResult.AddRange(res.Result);
                        }

                        return new TaskResult<IList<int>>() { Result = finalResult };
                    });
                    tasks.Add(task);
                }
            }

            // On an error the method returns before repaginating, so the page table and
            // CurrentPage keep their previous state.
            foreach (var task in await Task.WhenAll(tasks))
            {
                if (task.IsError)
                {
                    return task;
                }
            }

            // Page 0 has no entry (the lookup key would be -1), so setting it only clears the
            // shown rows. Setting CurrentPage to 1 afterwards loads the first page of the new
            // table.
            this.CurrentPage = 0;
            this.uftIndexPages = Pagination(this.PageSize, this.uftIndex);
            this.TotalRecordCount = recordCount;
            if (this.CurrentPage != 1)
                this.CurrentPage = 1;

            return result;
        }

        private void Reset(IEnumerable<SettNode> nodes)
        {
            uftIndex.Clear();
            foreach (SettNode node in nodes)
            {
                uftIndex.Add(node.NodeId, new SortedSet<int>());
            }
        }
        /// <summary>
        /// Pairs are laid out in ascending node id and then ascending index, and cut into pages
        /// keyed from 0. For example, 2500 pairs with a pageSize of 1000 give pages 0 and 1 of 1000
        /// each and page 2 of 500. A pageSize of 0 or less, or no nodes, gives an empty table.
        /// </summary>
        private SortedList<int, IList<UftIndex>> Pagination(int pageSize, SortedList<int, SortedSet<int>> uftIndex)
        {
            var uftIndexPages = new SortedList<int, IList<UftIndex>>();

            if (pageSize > 0 && uftIndex?.Count > 0)
            {
                var allUftIndex = new List<UftIndex>();
                UftIndex uftIndexItem;
                foreach (var index in uftIndex)
                {
                    foreach (var i in index.Value)
                    {
                        uftIndexItem = new UftIndex() { Index = i, NodeId = index.Key };
                        allUftIndex.Add(uftIndexItem);
                    }
                }

                if (allUftIndex.Count > 0)
                {
                    var beginIndex = 0;
                    var key = 0;
                    while (beginIndex < allUftIndex.Count)
                    {
                        // Only the last page can be short. Shrinking the local pageSize lets
                        // GetRange stay within bounds and ends the loop.
                        if (allUftIndex.Count - beginIndex < pageSize)
                        {
                            pageSize = allUftIndex.Count - beginIndex;
                        }
                        var pageIndexs = allUftIndex.GetRange(beginIndex, pageSize);
                        beginIndex = beginIndex + pageSize;
                        uftIndexPages.Add(key++, pageIndexs);
                    }
                }
            }

            return uftIndexPages;
        }
        /// <summary>
        /// Runs from the CurrentPage setter without being awaited. Pages are 1-based here, matching
        /// the 0-based key page - 1. The counter acts as a generation number, so only the latest
        /// call finishes the load.
        /// </summary>
        private async void PageChanged(int page)
        {
            int change = ++pageChanges;
            IsNowLoading = true;

            dataSource.Clear();

            if (uftIndexPages != null && uftIndexPages.TryGetValue(page - 1, out IList<UftIndex> pageIndexs))
            {
                // Rows are requested once per node, with that node's indexes in one packed buffer.
                var indexGroups = pageIndexs.GroupBy(i => { return i.NodeId; });
                var tasks = new List<Task<ITaskResult<IList<T>>>>();
                using (IT2Packer indexPacker = new T2Packer())
                {
                    foreach (var g in indexGroups)
                    {
                        indexPacker.BeginPack();
                        foreach (var index in g)
                        {
                            indexPacker.AddField("indexno", (sbyte)'I', index.Index);
                        }
                        indexPacker.EndPack();
                        // The buffer is read right after this group's EndPack and before the next
                        // group's BeginPack reuses the packer.
                        byte[] indexData = indexPacker.PackerBuffer;
                        var task = Task.Run(() =>
                        {
                                return QueryData(this, g.Key, indexData);
                        }
                        );
                        tasks.Add(task);
                    }
                }

                var results = await Task.WhenAll(tasks);
                // A later page change has cleared the rows and owns them, and the loading flag, now.
                if (change != pageChanges)
                {
                    return;
                }
                foreach (var task in results)
                {
                    if (task.IsError)
                    {
                        SettleDomain.Tools.MessageBox(task.ErrorInfo, MessageBoxEm.Error, System.Windows.MessageBoxButton.OK);
                        // On the first error the rows already added from earlier nodes are
                        // removed, so no part of a page is shown.
                        dataSource.Clear();
                        IsNowLoading = false;
                        return;
                    }
                    else
                    {
                        foreach (var record in task.Result)
                        {
                            dataSource.Add(record);
                        }
                    }
                }
            }
            IsNowLoading = false;
        }

        /// <summary>
        /// Boundaries run 0, span, 2·span and so on, and the last entry is always maxIndex. A
        /// maxIndex of exactly a multiple of span ends on that multiple, with no empty slice after
        /// it.
        /// </summary>
        private void PrepareIndexList(int maxIndex, out List<int> indexList, int span = 1000)
        {
            indexList = new List<int> { 0 };
            if (maxIndex > 0)
            {
                int beginIndex = 0;
                for (; true;)
                {
                    beginIndex = beginIndex + span;
                    if (beginIndex < maxIndex)
                    {
                        indexList.Add(beginIndex);
                    }
                    else
                    {
                        indexList.Add(maxIndex);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Maps node id to the sorted, duplicate-free index numbers that Query collected for that
        /// node.
        /// </summary>
        private SortedList<int, SortedSet<int>> uftIndex;
        /// <summary>
        /// Maps the 0-based page number to that page's (node, index) pairs. It is rebuilt by Query
        /// and by PageSize.
        /// </summary>
        private SortedList<int, IList<UftIndex>> uftIndexPages;
        private ObservableCollection<T> dataSource;

        private bool isNowLoading;
        private int currentPage;
        /// <summary>
        /// Counts PageChanged calls, so a slower earlier load can tell that it has been overtaken.
        /// </summary>
        private int pageChanges;
        private int pageSize = 1000;
        private int totalRecordCount;
    }
}
