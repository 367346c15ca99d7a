/*
 * Read-only sequence of default header name/value pairs, enumerated straight from whatever
 * collection was passed in, with a case-insensitive lookup by name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


namespace Agents.Pos.ApiClientBase
{
    public class RequestHeaders : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly IEnumerable<KeyValuePair<string, string>> headers;

        public RequestHeaders()
        {
            headers = new KeyValuePair<string, string>[]{};
        }

        public RequestHeaders(IEnumerable<KeyValuePair<string, string>> headers)
        {
            this.headers = headers;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return headers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }



        /// <summary>
        /// Lookup compares names case-insensitively under the current culture. A missing name
        /// yields a default pair whose Value is null, which throws KeyNotFoundException; a present
        /// header with a null value throws the same way.
        /// </summary>
        public object this[string key] => headers.FirstOrDefault(h => string.Compare(key, h.Key, StringComparison.CurrentCultureIgnoreCase) == 0).Value 
                                        ?? throw new KeyNotFoundException("Header " + key + " not found");
    }
}
