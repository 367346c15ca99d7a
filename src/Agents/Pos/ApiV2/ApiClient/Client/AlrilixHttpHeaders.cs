/*
 * Holds the header names the API client sends and two checks for header values.
 * AssertHeaderValueValid throws an ArgumentException naming the header at the first rule that
 * fails, while IsHeadValueValid applies the same three rules and returns false instead. A value
 * passes only when it is non-empty, at most 255 characters long and made of characters with codes
 * 32 to 127 inclusive.
 */
using System;
using System.Linq;

namespace Agents.Pos.ApiV2.ApiClient.Client
{
    public static class AlrilixHttpHeaders
    {
        public const string OrganizationId = "Organization-Id";
        public const string RestaurantId = "Restaurant-Id";
        public const string Organization = "Organization";
        public const string TerminalId = "Terminal-Id";
        public const string Vendor = "Vendor";
        public const string Product = "Product";
        public const string ProductVersion = "Product-Version";
        public const string ProductMiddlewareVersion = "Product-Middleware-Version";
        public const string PluginVersion = "Plugin-Version";
        public const string UserAgent = "User-Agent";
        public const string OsVersion = "OS-Version";
        public const string AcceptLanguage = "Accept-Language";
        public const string TapeWidth = "Tape-Width";
        public const string Token = "Token";
        public const string AppKey = "AppKey";
        public const string AppVersion = "AppVersion";
        public const string AppPlatform = "AppPlatform";
        public const string Latitude = "Latitude";
        public const string Longitude = "Longitude";
        public const string FlowType = "FlowType";
        public const string Features = "Features";
        public const string GlobalRequestId = "GlobalRequestId";

        /// <summary>
        /// Extension method, so callers write value.AssertHeaderValueValid(name); the header
        /// argument is used only to build the exception message.
        /// </summary>
        public static void AssertHeaderValueValid(this string value, string header)
        {
            if (System.String.IsNullOrEmpty(value))
            {
                throw new ArgumentException(header + " must be specified");
            }

            if (value.Length > 255)
            {
                throw new ArgumentException(header + " must be 255 characters or less.");
            }

            // Example: a value holding a tab (code 9) or a Cyrillic letter (code above 127) fails
            // here, while a space (code 32) passes.
            if (value.Any(character => character > 127 || character < 32))
            {
                throw new ArgumentException(header + " must contain only ASCII printable characters (character code 32-127).");
            }
        }

        /// <summary>
        /// Mirrors AssertHeaderValueValid check by check, so a rule changed in one method must be
        /// changed in the other too.
        /// </summary>
        public static bool IsHeadValueValid(string headerValue)
        {
            if (System.String.IsNullOrEmpty(headerValue))
            {
                return false;
            }

            if (headerValue.Length > 255)
            {
                return false;
            }

            if (headerValue.Any(character => character > 127 || character < 32))
            {
                return false;
            }

            return true;
        }
    }
}
