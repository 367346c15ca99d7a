namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    /// <summary>
    /// Банти идемпотентная операция. Так получилось, что было принято
    /// решение создать в конструкторе SubrequestResult класса Batch.
    ///  
    /// Расчитывает, что до вызова batchResult.GetAnswer,
    /// выполнен метод Execute у BatchSender и проставлен answerAwaiter.SetAnswer.
    ///
    /// Инкапуслирует логику сделанную в Batch и не позволяет работать с ответом пока он не получен.
    /// </summary>
    public class SubrequestResult
    {
        private readonly IAnswerSource answerAwaiter;

        public ISubRequest Request { get; }

        public int BatchIndex { get; }

        /// <summary>
        /// Реализация BatchResult
        /// </summary>
        public SubrequestResult(ISubRequest request,  int batchIndex, IAnswerSource answerAwaiter)
        {
            Request = request;
            BatchIndex = batchIndex;
            this.answerAwaiter = answerAwaiter;
        }

        /// <summary>
        /// Stays false until the batch results have been distributed to this sub-request's answer
        /// source.
        /// </summary>
        public bool HasAnswer => answerAwaiter.HasAnswer;
    }

    public class SubrequestResult<TAnswer> : SubrequestResult
    {
        private readonly AnswerSource<TAnswer> answerAwaiter;

        /// <summary>
        /// The typed answer source is kept separately so GetAnswer can reach GetAnswerOrDefault
        /// without a cast.
        /// </summary>
        public SubrequestResult(ISubRequest request, int batchIndex, AnswerSource<TAnswer> answerAwaiter) : base(request, batchIndex, answerAwaiter)
        {
            this.answerAwaiter = answerAwaiter;
        }

        /// <summary>
        /// Calling this before the batch is executed does not throw; it returns the default answer.
        /// </summary>
        public TAnswer GetAnswer()
        {
            return answerAwaiter.GetAnswerOrDefault();
        }
    }
}
