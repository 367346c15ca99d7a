/*
 * Adapts one stored request to the operations queue by wrapping it in a RetrieableOperation that
 * calls OperationsQueueCallback for each attempt. Each attempt sends the request through the
 * client and turns the outcome into a RetrieResult. Success, and errors that
 * QueueErrorHandlingBehaviour will not resend, give a finished result. Other errors give a
 * not-finished result, which the wrapped operation, holding the delay calculator, may try again.
 * The progress and wait methods forward to the wrapped operation.
 */
using Agents.AsyncQueue;
using Agents.AsyncQueue.Interfaces;
using Agents.AsyncQueue.ValueTypes;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    public class RetrieRequestOperation : IOperation, ILongOperation
    {
        private readonly RetrieableOperation<UndoneRequest, Response> retrieOperation;
        private readonly IPosApiClient client;
        private readonly ILogger log;

        /// <summary>
        /// The log may be null; every log call uses the null-conditional operator.
        /// </summary>
        public RetrieRequestOperation(IPosApiClient client, UndoneRequest request, DelayCalculator delayCalculator, ILogger log = null)
        {
            this.client = client;
            this.log = log;
            retrieOperation = new RetrieableOperation<UndoneRequest, Response>(delayCalculator, OperationsQueueCallback, request);
        }

        public TimeSpan ExpectedToDone()
        {
            return retrieOperation.ExpectedToDone();
        }

        public Task WaitUntilOperationIsDoneAsync()
        {
            return retrieOperation.WaitUntilOperationIsDoneAsync();
        }

        /// <summary>
        /// Completes with the result of the first attempt, final or not; RequestQueue uses it to
        /// answer callers without waiting for retries.
        /// </summary>
        public Task<RetrieResult<Response>> WaitUntilRequestFirstSentAsync()
        {
            return retrieOperation.WaitFistExecutedAsync();
        }

        public void ExecuteWith(CancellationToken cancellationToken)
        {
            retrieOperation.ExecuteWith(cancellationToken);
        }


        private RetrieResult<Response> OperationsQueueCallback(UndoneRequest request)
        {
            if (request == null) throw new ArgumentNullException("request");

            log?.Debug("Start process operations for order " + request.OrderId);


            try
            {
                log?.Debug($"Try process {request}.");
                var results = client.Send(request.Request);
                return RetrieResult<Response>.CreateFinished(new Response { Results = results });
            }
            catch (Exception e)
            {
                var behaviour = new QueueErrorHandlingBehaviour();
                log?.Error(e, behaviour.GetLogException(e));
                if (!behaviour.CanBeResent(e))
                {
                    // Example: a 400 TinyHttpException is not in the resend list, so the request
                    // finishes with that error and is not sent again.
                    return RetrieResult<Response>.CreateFinished(e, request);
                }

                return RetrieResult<Response>.CreateNotFinished(e, request);
            }
        }
    }
}
