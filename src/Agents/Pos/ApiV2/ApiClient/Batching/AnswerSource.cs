/*
 * Holds the one-time answer for a typed subrequest in a batch. SetAnswer stores the raw reply
 * string once and parses it from JSON. GetAnswerOrDefault returns the parsed value, or the default
 * until an answer arrives.
 */
using System;
using Agents.Pos.Common;

namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    // Класс-объект "Обещание", по этой сущности пишем данные и ждём или пинкуемся
    public class AnswerSource<TAnswer> : IAnswerSource
    {
        /// <summary>
        /// Stays default(TAnswer) when the one-argument constructor is used, so empty replies then
        /// become that value.
        /// </summary>
        private readonly TAnswer defaultValue;

        private string rawValue;

        private TAnswer resultValue;

        public bool HasAnswer { get; private set; }

        public ISubRequest Subrequest { get; }

        public AnswerSource(TAnswer defaultValue, ISubRequest<TAnswer> subrequest)
        {
            this.defaultValue = defaultValue;
            Subrequest = subrequest;
        }

        public AnswerSource(ISubRequest<TAnswer> subrequest)
        {
            Subrequest = subrequest;
        }

        public void SetAnswer(string val)
        {
            // HasAnswer is set before parsing, so a second call throws even if the parse below
            // threw.
            if (HasAnswer)
            {
                throw new InvalidOperationException("Answer is already setted");
            }

            HasAnswer = true;
            rawValue = val;

            // A null or empty reply skips JSON parsing and yields defaultValue.
            resultValue = string.IsNullOrEmpty(rawValue)
                ? defaultValue
                : JsonHelper.Deserialize<TAnswer>(rawValue);
        }

        public TAnswer GetAnswerOrDefault()
        {
            if (HasAnswer)
                return resultValue;

            return defaultValue;
        }
    }
}
