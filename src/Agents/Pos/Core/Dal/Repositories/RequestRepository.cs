/*
 * Persists outgoing POS batch requests so they can be resent. Scheduled requests are serialized
 * into stored rows, read back oldest first as UndoneRequest objects, and removed by Id once
 * handled. Failures are kept apart as bad requests with their cause and status code. Each method
 * opens and disposes its own context, so calls share no state.
 */
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using Agents.Pos.Core.Dal;
using Agents.Pos.Core.Dal.StoredItems;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class RequestRepository : IRequestRepository
    {
        private readonly DbContextFactory factory;

        public RequestRepository(DbContextFactory factory)
        {
            this.factory = factory;
        }

        public List<UndoneRequest> GetUndoneRequests()
        {
            using var resource = factory.Create(nameof(GetUndoneRequests));
            // Ordering by RequestTime returns the oldest pending request first, and each stored
            // Data string is turned back into a batch request here.
            return resource.SendingRequest.OrderBy(r => r.RequestTime)
                .Select(r => new UndoneRequest(
                    r.Id, 
                    r.Operation,
                    r.OrderId,
                    PosApiBatchRequest.Deserialize(r.Data)))
                .ToList();
        }

        public void Remove(UndoneRequest request)
        {
            using var resource = factory.Create(nameof(Remove));
            var stored = resource.SendingRequest.FirstOrDefault(s => s.Id == request.Id);
            // A missing Id is not an error, so removing the same request twice does nothing the
            // second time.
            if (stored == null)
            {
                return;
            }
            resource.SendingRequest.Remove(stored);
            resource.SaveChanges();
        }

        public void AddBadRequest(UndoneRequest request, System.Exception cause, int? httpStatusCode)
        {
            using var resource = factory.Create(nameof(AddBadRequest));
            resource.BadRequests.Add(new BadRequestStoredItem(request, cause, httpStatusCode));
            resource.SaveChanges();
        }

        public UndoneRequest AddScheduledRequest(BatchRequestInQueue request)
        {
            using var resource = factory.Create(nameof(AddScheduledRequest));
            var stored = new SendingRequestStoredItem
            {
                Data = request.Request.Serialize(), 
                OrderId = request.OrderId.ToString(), 
                Operation = request.OperationName,
                RequestTime = System.DateTime.Now,
            };
            var entry = resource.SendingRequest.Add(stored);
            resource.SaveChanges();
            // The Id is read from the tracked entry after SaveChanges, so the returned request
            // points at the saved row and can later be passed to Remove.
            return new UndoneRequest(entry.Entity.Id, request.OperationName, request.OrderId.ToString(), request.Request);
        }
    }
}
