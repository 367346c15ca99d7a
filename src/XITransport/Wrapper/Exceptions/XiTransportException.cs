/*
 * Exception that carries a transport status code next to its message. The three constructors that
 * take no code record Unassigned and pass the message through unchanged. The three that take a
 * code build their message through PrepareErrorMessage, so a library failure always gets some
 * text.
 */
using System;

namespace XITransport.Wrapper.Exceptions
{
    public class XiTransportException : Exception
    {
        public XiTransportErrorCode ErrorCode { get; }

        public XiTransportException()
        {
            ErrorCode = XiTransportErrorCode.Unassigned;
        }

        public XiTransportException(string message) : base(message)
        {
            ErrorCode = XiTransportErrorCode.Unassigned;
        }

        public XiTransportException(string message, Exception innerException) : base(message, innerException)
        {
            ErrorCode = XiTransportErrorCode.Unassigned;
        }

        public XiTransportException(XiTransportErrorCode errorCode) : base(PrepareErrorMessage(errorCode))
        {
            ErrorCode = errorCode;
        }

        public XiTransportException(XiTransportErrorCode errorCode, string message) : base(
            PrepareErrorMessage(errorCode, message))
        {
            ErrorCode = errorCode;
        }

        public XiTransportException(XiTransportErrorCode errorCode, string message, Exception innerException) : base(
            PrepareErrorMessage(errorCode, message), innerException)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// With Unassigned the given message is returned as is, even when null. Otherwise a
        /// non-blank message wins, and a null or blank one becomes generic text with the number, so
        /// InternalError gives "XITransport library error code 8".
        /// </summary>
        private static string PrepareErrorMessage(XiTransportErrorCode errorCode, string message = null)
        {
            if (errorCode.Equals(XiTransportErrorCode.Unassigned))
            {
                return message;
            }

            if (!string.IsNullOrWhiteSpace(message))
            {
                return message;
            }

            return $"XITransport library error code {(int)errorCode}";
        }
    }
}
