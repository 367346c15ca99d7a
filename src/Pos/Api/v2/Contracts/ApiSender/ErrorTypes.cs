namespace Pos.Api.v2.Contracts.ApiSender
{
    /// <summary>
    /// String constants rather than an enum, so they are compared as plain strings in
    /// JsonError.ErrorType; keep the values exactly as written.
    /// </summary>
    public class ErrorType
    {
        /// <summary>
        /// Произошла ошибка на стороне сервера по причине некорректного ввода данных на клиенте.
        /// </summary>
        public const string Bussiness = "bussiness";

        /// <summary>
        /// Произошла неожиданная ошибка на стороне сервера.
        /// </summary>
        public const string Unexpected = "unexpected";
    }
}
