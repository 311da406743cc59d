// Stand-in for the host's server access and work commands (PELVORIO.Wpf.Core.Sdk, .Threading).
using PELVORIO.Plugins.SettleDomain.Sdk.Request;
using System;
using System.Collections.Generic;
using System.Linq;
using TORREBEX.Communication;

namespace PELVORIO.Wpf.Core.Sdk
{
    public interface IResponse
    {
        void Parser(object info);

        void Parser(IT2UnPacker unpacker);
    }

    /// <summary>
    /// A back-end error, with its message and the path where it arose.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(string message, string errorPath) : base(message)
        {
            ErrorPath = errorPath;
        }

        public string ErrorPath { get; }
    }

    /// <summary>
    /// Sends each request to the back end, which is the in-process stand-in over a data file.
    /// </summary>
    public class ApiHandler
    {
        private readonly Backend backend;

        public ApiHandler(string dataFile)
        {
            backend = new Backend(dataFile);
        }

        /// <summary>
        /// Packs the request, runs its function and parses each answer row on a new TResponse.
        /// </summary>
        public TResponse Execute<TResponse>(BusinessRequest<TResponse> request) where TResponse : IResponse, new()
        {
            byte[] buffer;
            using (IT2Packer packer = new T2Packer())
            {
                packer.BeginPack();
                request.AddParams(packer);
                packer.EndPack();
                buffer = packer.PackerBuffer;
            }
            var response = new TResponse();
            foreach (var row in backend.Run(request.FunctionNo, new T2UnPacker(buffer).Fields))
            {
                response.Parser(new T2UnPacker(row));
            }
            return response;
        }

        public TResponse Execute<TResponse>(BusinessRequest<TResponse> request, uint timeout, int systemNo, int branchNo, int companyNo, int sendType) where TResponse : IResponse, new()
        {
            return Execute(request);
        }

        /// <summary>
        /// The host's own reads: the rows of a table, selected by column/value pairs.
        /// </summary>
        internal List<Dictionary<string, string>> Select(string table, params string[] columnValues)
        {
            var fields = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < columnValues.Length; i += 2)
            {
                fields.Add(new KeyValuePair<string, string>(columnValues[i], columnValues[i + 1]));
            }
            return backend.Select(table, fields);
        }
    }
}

namespace PELVORIO.Wpf.Core.Threading
{
    public interface IWorkCommand<TRequest, TResult>
    {
        void ExecuteSync(TRequest request, Action<WorkResult<TResult>> callback);
    }

    public class WorkResult<TResult>
    {
        public bool IsError { get; set; }

        public TResult Result { get; set; }

        public string ErrorMessage { get; set; }

        public string ErrorPath { get; set; }
    }

    /// <summary>
    /// Runs the work on the calling thread and hands its result, or the caught error, to the callback.
    /// </summary>
    public class WorkCommand<TRequest, TResult> : IWorkCommand<TRequest, TResult>
    {
        private readonly Func<TRequest, TResult> work;

        public WorkCommand(Func<TRequest, TResult> work)
        {
            this.work = work;
        }

        public void ExecuteSync(TRequest request, Action<WorkResult<TResult>> callback)
        {
            var result = new WorkResult<TResult>();
            try
            {
                result.Result = work(request);
            }
            catch (Exception ex)
            {
                result.IsError = true;
                result.ErrorMessage = ex.Message;
                result.ErrorPath = (ex as PELVORIO.Wpf.Core.Sdk.ApiException)?.ErrorPath ?? ex.TargetSite?.Name;
            }
            callback(result);
        }
    }
}
