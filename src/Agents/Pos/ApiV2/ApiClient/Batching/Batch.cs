/*
 * Collects subrequests before sending. Each one is paired with an answer source at the next list
 * index, and the caller gets back a result handle. Build freezes the list into a
 * BatchResultsSource; after that every Add throws. Build itself works only once, and only on a
 * non-empty batch. The index stored in each handle is the position BatchResultsSource later uses
 * to match raw replies to sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    // Класс батч запросов, описывает пачку запросов, которые поддерживают ожидание подтверждения их выполнения
    // 
    // Batch -> SenderWithDelegate<BatchSender.Execute>
    //       -> Delegate<BatchResult.SetDone>
    public class Batch
    {
        /// <summary>
        /// Order matters: index i here is the batch index of the i-th subrequest and of the i-th
        /// raw reply.
        /// </summary>
        private readonly List<IAnswerSource> answerAwaiters = new List<IAnswerSource>();

        public bool IsEmpty => !answerAwaiters.Any();

        public bool IsBuilt { get; private set; }


        public Batch()
        {
        }

        public Batch(params ISubRequest[] requests)
        {
            if (requests == null)
                throw new ArgumentNullException(nameof(requests));

            foreach (var subRequest in requests)
            {
                Add(subRequest);
            }
        }

        /// <summary>
        /// Calls the untyped Add for each item and drops the returned handles.
        /// </summary>
        public void Add(params ISubRequest[] subRequests)
        {
            foreach (var subRequest in subRequests)
            {
                Add(subRequest);
            }
        }

        /// <summary>
        /// Untyped add: the source is a NoAnswerSource, so only completion is tracked and the reply
        /// text is dropped.
        /// </summary>
        public SubrequestResult Add(ISubRequest subRequest)
        {
            if (IsBuilt)
                throw new InvalidOperationException("Order is already built");

            // новый источник ответов
            var source = new NoAnswerSource(subRequest);
            // Count is read before the add, so the first subrequest gets 0, the second 1, and so
            // on.
            var newIndex = answerAwaiters.Count;
            answerAwaiters.Add(source);

            // возвращаем гарантии для доступа к уже расчитанному значению
            var result = new SubrequestResult(subRequest, newIndex, source);

            return result;
        }

        // добавляет подзапрос в batch
        public SubrequestResult<TAnswer> Add<TAnswer>(ISubRequest<TAnswer> subRequest, TAnswer defaultAnswer = default(TAnswer))
        {
            if (subRequest == null)
                throw new ArgumentNullException(nameof(subRequest));
            if (IsBuilt)
                throw new InvalidOperationException("Order is already built");

            // новый источник ответов
            var newIndex = answerAwaiters.Count;
            // defaultAnswer is what GetAnswer yields before the batch completes and when the reply
            // is empty.
            var source = new AnswerSource<TAnswer>(defaultAnswer, subRequest);

            // возвращаем гарантии для доступа к уже расчитанному значению
            var result = new SubrequestResult<TAnswer>(subRequest, newIndex, source);
            answerAwaiters.Add(source);

            return result;
        }

        /// <summary>
        /// Both checks run before IsBuilt is set, so an empty batch stays open for more Adds.
        /// </summary>
        public BatchResultsSource Build()
        {
            if (IsEmpty)
                throw new InvalidOperationException("Subrequests collection is empty");

            if (IsBuilt)
                throw new InvalidOperationException("Result source is already built");

            // ToArray copies the list, so the results source holds a fixed snapshot in the current
            // order.
            var source = new BatchResultsSource(answerAwaiters.ToArray());
            IsBuilt = true;

            return source;
        }
    }
}
