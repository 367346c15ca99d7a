/*
 * Holds the terminal info and global request id for the request being served on the current
 * thread, and turns them into extra request headers. Both backing fields are ThreadStatic, so a
 * value set on one thread is not seen on another.
 */
using System;
using System.Linq;
using Agents.Pos.ApiClientBase;

namespace Agents.Pos.Velmerix.Bll
{
    public static class CurrentRequestContext
    {
        [ThreadStatic]
        private static TerminalInfo currentClientTerminalInfo;

        [ThreadStatic]
        private static Guid? globalRequestId;

        public static TerminalInfo CurrentClientTerminalInfo
        {
            set { currentClientTerminalInfo = value; }
            // Falls back to TerminalInfo.Default on any thread where nothing was set or null was
            // assigned.
            get { return currentClientTerminalInfo ?? TerminalInfo.Default; }
        }

        public static Guid? GlobalRequestId
        {
            get { return globalRequestId; }
            set { globalRequestId = value; }
        }

        public static RequestHeaders GetCurrentClientAdditionalHeaders()
        {
            var headers = CurrentClientTerminalInfo.ToHeaders();
            // Only when an id is set are the terminal headers copied into a dictionary with one
            // more GlobalRequestId entry. Otherwise the ToHeaders result is returned as is.
            if (GlobalRequestId.HasValue)
            {
                var hd = headers.ToDictionary(item => item.Key, item => item.Value);
                hd.Add("GlobalRequestId", GlobalRequestId.ToString());
                headers = new RequestHeaders(hd);
            }
            return headers;
        }
    }
}
