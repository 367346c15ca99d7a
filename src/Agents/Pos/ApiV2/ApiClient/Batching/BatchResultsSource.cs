/*
 * Tracks completion of a built batch. It turns its answer sources into wire requests in batch
 * order. SetDone marks the batch finished, either bare or with one raw reply per source delivered
 * by position.
 */
using System;
using System.Linq;

namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    // Класс "результат батча запросов", создаётся во время создания батча,
    // это сущность, после исполнения результата всех запросов, нескоторой пачки через него можно будет получить какие-то данные

    // BatchResult <- Delegate<BatchResult.SetDone(string[])>

    public sealed class BatchResultsSource
    {
        private readonly IAnswerSource[] answerSources;

        public bool Executed { get; private set; }

        public BatchResultsSource(IAnswerSource[] answerAwaiters)
        {
            answerSources = answerAwaiters ?? throw new ArgumentNullException(nameof(answerAwaiters));
        }

        /// <summary>
        /// Position i becomes the batch index passed to each subrequest, matching the order of
        /// answerSources.
        /// </summary>
        public Client.PosApiRequest[] GetRequests() =>
            answerSources.Select((item, i) => item.Subrequest.GetRequest(i)).ToArray();

        /// <summary>
        /// Bare completion: sources are left untouched and keep HasAnswer false.
        /// </summary>
        public void SetDone()
        {
            if (Executed)
            {
                throw new InvalidOperationException("Batch is already done");
            }

            Executed = true;
        }

        public void SetDone(string[] rawResults)
        {
            if (rawResults == null)
            {
                throw new ArgumentNullException(nameof(rawResults));
            }

            // A count mismatch throws before anything is marked done, so no source receives a
            // partial set.
            if (rawResults.Length != answerSources.Length)
            {
                throw new InvalidOperationException(
                    $"result length [{rawResults.Length}] is not that expected  [{answerSources.Length}]");
            }

            // Executed is set before answers are written; if a SetAnswer throws midway, the batch
            // stays Executed with only earlier sources answered.
            SetDone();
            for (var i = 0; i < rawResults.Length; i++)
            {
                answerSources[i].SetAnswer(rawResults[i]);
            }
        }
    }
}
