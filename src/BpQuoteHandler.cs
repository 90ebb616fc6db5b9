/*
 * Forwards quote requests, subscriptions and unsubscriptions to the data process over a
 * shared-memory IPC channel and turns the raw replies into SDK response objects. Every outgoing
 * message is built by CreateRequest from the request string, the data process id and a new request
 * id. A subscription returns a push job keyed by the id string the data process sends back. These
 * jobs sit in a static dictionary shared by all instances, so RaisePushJob can route incoming push
 * data to the matching job until UnSubscribeQuote removes it.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Util;
using Hevo.Util.IPC;
using Ths.Sdk;

namespace Product.FuturePro
{
    internal class BpQuoteHandler : IQuoteRequestHandler
    {
        /// <summary>
        /// Static so jobs registered through one handler instance are found by RaisePushJob on
        /// another. It is concurrent because the continuations after ConfigureAwait(false) may run
        /// on pool threads.
        /// </summary>
        static ConcurrentDictionary<string, DataPushJob> _dicPushJobs = new ConcurrentDictionary<string, DataPushJob>();

        private IPCDataRequest CreateRequest(IPCDataType dataType, string content)
        {
            // The request id comes from Interlocked.Increment on a shared counter, so concurrent
            // callers never receive the same id.
            return new IPCDataRequest
            {
                DstID = IPCMessageDispatcher.DataAppPID,
                DataType = dataType,
                RequestID = Interlocked.Increment(ref IPCMessageDispatcher.RequestID),
                Content = System.Text.Encoding.UTF8.GetBytes(content),
                CreatedQpc = Stopwatch.GetTimestamp(),
            };
        }

        static bool TryImportBinaryPack(ArraySegment<byte> responseBody, BinaryPack binaryPack)
        {
            // A body whose length does not exceed BodyStartIndex is rejected; for example, with
            // BodyStartIndex 16, a 16-byte body fails and the response stays without data.
            if (responseBody.Array == null || responseBody.Count <= binaryPack.BodyStartIndex)
                return false;

            // The segment may start at an offset inside a larger buffer, so its bytes are copied
            // into a fresh array beginning at index 0 before import.
            var payload = new byte[responseBody.Count];
            Buffer.BlockCopy(responseBody.Array, responseBody.Offset, payload, 0, responseBody.Count);
            binaryPack.ImportBytes(payload);
            return true;
        }

        public async Task<DataResponseV2> RequestV2Async(string requestStr)
        {
            var r = await SharedMemoryIPCChannel
                .IPCRequestAsync(CreateRequest(IPCDataType.RequestQuoteV2, requestStr)).ConfigureAwait(false);

            // A timeout is only logged. The response is still returned with IsTimeOutResponse set,
            // and it is filled only if a usable body came back.
            if (r.IsTimeOutResponse)
            {
                LogHelper.Quote.LogError($"RequestV2Async timeout:{requestStr}");
            }

            var ret = new DataResponseV2 { IsTimeOutResponse = r.IsTimeOutResponse };
            var dataResponse = ret;
            dataResponse.Request = new DataRequestV2 { RequestString = requestStr };
            var binaryPack = new BinaryPack();
            if (TryImportBinaryPack(r.Body, binaryPack))
            {
                dataResponse.FromBinaryPack(binaryPack);
            }

            return dataResponse;
        }

        public async Task<DataResponseV3> RequestV3Async(string requestStr)
        {
            var r = await SharedMemoryIPCChannel
                .IPCRequestAsync(CreateRequest(IPCDataType.RequestQuoteV3, requestStr)).ConfigureAwait(false);

            if (r.IsTimeOutResponse)
            {
                LogHelper.Quote.LogError($"RequestV3Async timeout:{requestStr}");
            }

            var ret = new DataResponseV3 { IsTimeOutResponse = r.IsTimeOutResponse };
            var dataResponse = ret;
            dataResponse.Request = new DataRequestV3 { RequestString = requestStr };
            var binaryPack = new BinaryPack();
            if (TryImportBinaryPack(r.Body, binaryPack))
            {
                dataResponse.FromBinaryPack(binaryPack);
            }

            return dataResponse;
        }

        public async Task<DataPushJob> SubscribeV2Async(string subscibeString)
        {
            var r = await SharedMemoryIPCChannel.IPCRequestAsync(CreateRequest(IPCDataType.SubscribeQuoteV2, subscibeString)).ConfigureAwait(false);
            // The reply body is the push id in UTF-8; an empty id marks the job bad and it is not
            // registered, so no push ever reaches it.
            string id = System.Text.Encoding.UTF8.GetString(r.Body);

            DataPushJob job = new DataPushJobIPC { ID = id, IsBad = string.IsNullOrEmpty(id) };
            if (!string.IsNullOrEmpty(job.ID))
            {
                // The indexer overwrites any job already stored under the same id.
                _dicPushJobs[job.ID] = job;
            }
            return job;
        }

        public async Task<DataPushJob> SubscribeV3Async(string subscibeString)
        {
            var r = await SharedMemoryIPCChannel.IPCRequestAsync(CreateRequest(IPCDataType.SubscribeQuoteV3, subscibeString)).ConfigureAwait(false);
            string id = System.Text.Encoding.UTF8.GetString(r.Body);

            DataPushJob job = new DataPushJobIPC { ID = id, IsBad = string.IsNullOrEmpty(id) };
            if (!string.IsNullOrEmpty(job.ID))
            {
                _dicPushJobs[job.ID] = job;
            }
            return job;
        }

        public async Task UnSubscribeQuote(string ID)
        {
            await SharedMemoryIPCChannel
                .IPCRequestAsync(CreateRequest(IPCDataType.UnSubscribeQuote, ID)).ConfigureAwait(false);

            // The job is removed only after the unsubscribe request completes, so pushes arriving
            // meanwhile are still delivered; an unknown id is not an error.
            _dicPushJobs.TryRemove(ID, out var job);
        }

        public void RaisePushJob(string pushID, DataResponse dataResponse)
        {
            // Null or empty push ids are ignored, and pushes for ids with no registered job are
            // dropped.
            if (string.IsNullOrEmpty(pushID))
                return;

            if (_dicPushJobs.TryGetValue(pushID, out var job))
            {
                job.RaisePushedEvent(dataResponse);
            }
        }
    }
}
