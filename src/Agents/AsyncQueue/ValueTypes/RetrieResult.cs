/*
 * Immutable outcome of one attempt: whether retrying can stop, the response when successful, and
 * an optional failure report carrying an exception and extra content.
 */
using System;

namespace Agents.AsyncQueue.ValueTypes {
    public struct RetrieResult<TResponse> {
        public static RetrieResult<TResponse> CreateNotFinished() {
            // Matches the struct's default value: not done, default response and no report.
            return new RetrieResult<TResponse>(isDone: false, responseOrDefault: default(TResponse));
        }

        /// <summary>
        /// Keeps retrying but records why the attempt failed.
        /// </summary>
        public static RetrieResult<TResponse> CreateNotFinished(Exception e, object additionalInfo) {
            return new RetrieResult<TResponse>(isDone: false, responseOrDefault: default(TResponse),
                failureReport: new FailureReport(e, additionalInfo));
        }

        public static RetrieResult<TResponse> CreateFinished(TResponse response) {
            return new RetrieResult<TResponse>(isDone: true, responseOrDefault: response);
        }

        /// <summary>
        /// Stops retries while recording a failure; the response is left at its default.
        /// </summary>
        public static RetrieResult<TResponse> CreateFinished(Exception e, object additionalInfo) {
            return new RetrieResult<TResponse>(isDone: true, responseOrDefault: default(TResponse),
                failureReport: new FailureReport(e, additionalInfo));
        }

        private RetrieResult(bool isDone, TResponse responseOrDefault, FailureReport failureReport = null) {
            IsDone = isDone;
            ResponseOrDefault = responseOrDefault;
            FailureReportOrNull = failureReport;
        }

        public FailureReport FailureReportOrNull { get; private set; }
        public bool IsDone { get; private set; }
        public TResponse ResponseOrDefault { get; private set; }
        /// <summary>
        /// Holds the error and any content supplied; neither is checked for null.
        /// </summary>
        public class FailureReport {
            public FailureReport(Exception error, object content) {
                Error = error;
                Content = content;
            }

            public Exception Error { get; private set; }
            public object Content { get; private set; }
        }
    }
}
