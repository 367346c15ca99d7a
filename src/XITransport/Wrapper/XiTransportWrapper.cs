/*
 * Sends an XML request to a host and port through the native XITransport library and returns its
 * XML response as a string. The 64-bit or 32-bit build is chosen at each call from the process
 * bitness. Arguments are checked first. The call is repeated with a bigger response buffer while
 * the library reports ResponseBufferTooSmall along with a needed size above the current shared
 * size. Any other nonzero result becomes an XiTransportException carrying the library's error
 * text. The response size is a static field that only grows, so later calls on any thread start
 * with the larger buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using XITransport.Wrapper.Exceptions;

namespace XITransport.Wrapper
{
    public static class XiTransportWrapper
    {
        const int ErrorTextSize = 4096;
        /// <summary>
        /// Starting response capacity of 100 KiB, shared by all callers; it is only ever increased.
        /// </summary>
        internal static int XmlResponseSize = 100 * 1024;

        /// <summary>
        /// Relative paths, each bound by one extern class below; only the one matching the process
        /// bitness is called.
        /// </summary>
        const string x86LibraryPath = @"x86\XITransport.dll";
        const string x64LibraryPath = @"x64\XITransport.dll";

        public static string CallRk7XmlInterface(string host, int port, string xmlRequest)
        {
            if (string.IsNullOrWhiteSpace(host))
            {
                throw new ArgumentException("Invalid argument host");
            }

            // Port 0 and values above 65535 are rejected before any native call.
            if (port < 1 || port > 65535)
            {
                throw new ArgumentException(
                    $"Invalid argument {nameof(port)} with value [{port}], value must be between {1} and {65535}");
            }

            if (string.IsNullOrWhiteSpace(xmlRequest))
            {
                throw new ArgumentException("Invalid argument xmlRequest");
            }

            var errorText = new StringBuilder(ErrorTextSize);
            // This size is passed by ref and not reset in the loop, so a retry sends whatever
            // value the previous call left in it.
            uint errorTextSize = (uint)errorText.Capacity;
            StringBuilder xmlResponse;
            uint xmlResponseSize;
            int errorCode;

            while (true)
            {
                // A new buffer each pass, sized from the shared value, which an earlier pass or
                // another thread may already have raised.
                xmlResponse = new StringBuilder(XmlResponseSize);
                xmlResponseSize = (uint) xmlResponse.Capacity;
                errorCode = Environment.Is64BitProcess
                    ? x64XITransport.CallRk7XmlInterfaceA(host, port, xmlRequest, xmlResponse,
                        ref xmlResponseSize, errorText, ref errorTextSize)
                    : x86XITransport.CallRk7XmlInterfaceA(host, port, xmlRequest, xmlResponse,
                        ref xmlResponseSize, errorText, ref errorTextSize);

                // Retries only if the reported size exceeds the shared one. Otherwise the loop
                // ends and code 4 is thrown below, which keeps the loop from spinning.
                if (errorCode == (int)XiTransportErrorCode.ResponseBufferTooSmall &&
                    xmlResponseSize > XmlResponseSize)
                {
                    // Adds the reported size instead of replacing the value: 102400 with a
                    // reported 150000 becomes 252400. Interlocked keeps concurrent additions from
                    // being lost.
                    Interlocked.Add(ref XmlResponseSize, (int)xmlResponseSize);
                }
                else
                {
                    break;
                }
            }

            if (XiTransportExceptionHelper.CheckError(errorCode))
            {
                // A code the enum lacks surfaces as ArgumentException from the conversion. Blank
                // error text falls back to the generic message with the number.
                throw new XiTransportException(XiTransportExceptionHelper.ToXiTransportErrorCodeEnum(errorCode),
                    errorText?.ToString());
            }

            return ConvertFromWin1251ToUtf8(xmlResponse.ToString());
        }

        private static string ConvertFromWin1251ToUtf8(string str)
        {
            var utf8 = Encoding.GetEncoding("UTF-8");
            var win1251 = Encoding.GetEncoding("Windows-1251");

            byte[] utf8Bytes = win1251.GetBytes(str);
            byte[] win1251Bytes = Encoding.Convert(utf8, win1251, utf8Bytes);

            return win1251.GetString(win1251Bytes);
        }

        /// <summary>
        /// Binds the 64-bit library with ANSI strings and stdcall. Both sizes go by reference so
        /// the library can report a size back, which the retry loop reads.
        /// </summary>
        internal static class x64XITransport
        {
            //int __stdcall CallRk7XmlInterfaceA(LPSTR host, int port, LPSTR xmlRequest, LPSTR xmlResponse, unsigned int & xmlResponseBufferSize, LPSTR errorText, unsigned int& errorTextSize)
            [DllImport(x64LibraryPath, EntryPoint = "CallRk7XmlInterfaceA", CallingConvention = CallingConvention.StdCall,
                CharSet = CharSet.Ansi, SetLastError = false,
                ThrowOnUnmappableChar = false)]
            [return: MarshalAs(UnmanagedType.I4)]
            public static extern int CallRk7XmlInterfaceA(
                [MarshalAs(UnmanagedType.LPStr)] string host,
                [MarshalAs(UnmanagedType.I4)] int port,
                [MarshalAs(UnmanagedType.LPStr)] string xmlRequest,
                [MarshalAs(UnmanagedType.LPStr)] StringBuilder xmlResponse,
                ref uint xmlResponseBufferSize,
                [MarshalAs(UnmanagedType.LPStr)] StringBuilder errorText,
                ref uint errorTextSize);
        }

        /// <summary>
        /// Same entry point and marshaling, bound to the 32-bit library.
        /// </summary>
        internal static class x86XITransport
        {
            //int __stdcall CallRk7XmlInterfaceA(LPSTR host, int port, LPSTR xmlRequest, LPSTR xmlResponse, unsigned int & xmlResponseBufferSize, LPSTR errorText, unsigned int& errorTextSize)
            [DllImport(x86LibraryPath, EntryPoint = "CallRk7XmlInterfaceA", CallingConvention = CallingConvention.StdCall,
                CharSet = CharSet.Ansi, SetLastError = false,
                ThrowOnUnmappableChar = false)]
            [return: MarshalAs(UnmanagedType.I4)]
            public static extern int CallRk7XmlInterfaceA(
                [MarshalAs(UnmanagedType.LPStr)] string host,
                [MarshalAs(UnmanagedType.I4)] int port,
                [MarshalAs(UnmanagedType.LPStr)] string xmlRequest,
                [MarshalAs(UnmanagedType.LPStr)] StringBuilder xmlResponse,
                ref uint xmlResponseBufferSize,
                [MarshalAs(UnmanagedType.LPStr)] StringBuilder errorText,
                ref uint errorTextSize);
        }
    }
}
