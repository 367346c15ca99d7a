/*
 * Turns the native call's integer result into a success test and a checked enum value; zero alone
 * counts as success.
 */
using System;

namespace XITransport.Wrapper.Exceptions
{
    public static class XiTransportExceptionHelper
    {
        const int ErrorCodeOk = 0;

        public static bool CheckError(int errorCode)
        {
            return errorCode != ErrorCodeOk;
        }

        public static XiTransportErrorCode ToXiTransportErrorCodeEnum(int errorCode)
        {
            // Codes the enum does not define, such as 1 or 3, raise ArgumentException rather than
            // becoming an undefined enum value; -1 passes as Unassigned.
            if (!Enum.IsDefined(typeof(XiTransportErrorCode), (XiTransportErrorCode)errorCode))
            {
                throw new ArgumentException(nameof(errorCode));
            }

            return (XiTransportErrorCode)errorCode;
        }
    }
}
