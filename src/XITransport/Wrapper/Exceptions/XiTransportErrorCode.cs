/*
 * Status codes from the native transport call, plus Unassigned for exceptions raised without one.
 */
namespace XITransport.Wrapper.Exceptions
{
    public enum XiTransportErrorCode
    {
        Unassigned = -1,
        Ok = 0,
        ResponseBufferTooSmall = 4,
        ErrorBufferTooSmall = 5,
        XmlInterfaceError = 6,
        ResponseError = 7,
        InternalError = 8
    }
}
