/*
 * Describes the calling POS terminal (locale, ids, vendor, product, versions and tape width) and
 * maps it to and from HTTP headers. Create builds an instance from incoming request headers,
 * falling back field by field to a given set of defaults. The builder constructor and the static
 * Default are the other ways to get an instance. ToHeaders turns an instance back into the headers
 * sent with outgoing requests. All setters are private, so an instance does not change once built.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.Common;
using Agents.Pos.Velmerix.Bll.Helpers;

namespace Agents.Pos.Velmerix.Bll
{
    public sealed class TerminalInfo
    {
        const string UnknownToken = "Unknown";

        /// <summary>
        /// Terminal-Id is the only required header, and a blank one throws before any other header
        /// is read.
        /// </summary>
        public static TerminalInfo Create(WebHeaderCollection headers, TerminalInfo defaultValues)
        {
            if (string.IsNullOrWhiteSpace(headers["Terminal-Id"]))
            {
                throw new ArgumentException("Terminal-Id header is not specified");
            }
            var terminal = new TerminalInfo
            {
                Vendor = headers["Vendor"],
                Locale = headers["Accept-Language"],
                ProductVersion = headers["Product-Version"],
                TerminalId = headers["Terminal-Id"],
                RestaurantId = headers["Restaurant-Id"],
                ProductMiddlewareVersion = headers["Product-Middleware-Version"]
            };
            // Each of these five values is kept if AlrilixHttpHeaders.IsHeadValueValid accepts it
            // and is otherwise taken from defaultValues; it is transliterated either way.
            // RestaurantId skips this step and keeps the raw header, which may be null.
            terminal.Vendor = terminal.NormalizeValue(defaultValues, v => v.Vendor);
            terminal.Locale = terminal.NormalizeValue(defaultValues, v => v.Locale);
            terminal.ProductVersion = terminal.NormalizeValue(defaultValues, v => v.ProductVersion);
            terminal.TerminalId = terminal.NormalizeValue(defaultValues, v => v.TerminalId);
            terminal.ProductMiddlewareVersion = terminal.NormalizeValue(defaultValues, v => v.ProductMiddlewareVersion);
            int width;
            // A missing or non-numeric Tape-Width falls back to the default. For example, "32"
            // gives 32, while "wide" gives defaultValues.TapeWidth.
            terminal.TapeWidth = int.TryParse(headers["Tape-Width"], out width) ? width : defaultValues.TapeWidth;
            // Product and PluginVersion are never read from the headers.
            terminal.Product = defaultValues.Product;
            terminal.PluginVersion = defaultValues.PluginVersion;
            return terminal;
        }

		public string Locale { get; private set; }
		
		public string TerminalId { get; private set; }
		
		public string Vendor { get; private set; }

		public string Product { get; private set; }
		
		public string ProductVersion { get; private set; }

        public string ProductMiddlewareVersion { get; private set; }

         public string RestaurantId { get; private set; }

        public int TapeWidth { get; private set; }
        public string PluginVersion { get; private set; }

        internal TerminalInfo(TerminalInfoBuilder builder)
        {
            Locale = builder.Locale;
            TapeWidth = builder.TapeWidth;
            TerminalId = builder.TerminalId;
            Vendor = builder.Vendor;
            Product = builder.Product;
            ProductVersion = builder.ProductVersion;
            RestaurantId = builder.RestaurantId;
            ProductMiddlewareVersion = builder.ProductMiddlewareVersion;
            PluginVersion = builder.PluginVersion;
        }

        TerminalInfo() { }

        /// <summary>
        /// Calls the getter on this instance once to test the value and again to return it. The
        /// default's value is used only when this one fails the header check.
        /// </summary>
        string NormalizeValue(TerminalInfo defaultValue, Func<TerminalInfo, string> getter)
	    {
	        return TranslytHelper.Transliterate(AlrilixHttpHeaders.IsHeadValueValid(getter(this)) ? getter(this) : getter(defaultValue));
	    }

        /// <summary>
        /// Every value of this instance is non-blank, so its ToHeaders output includes both
        /// optional headers.
        /// </summary>
        public static TerminalInfo Default { get; } = new TerminalInfo
        {
            Locale = "ru-RU",
            Product = VelmeRixCommon.DefaultProduct,
            ProductMiddlewareVersion = UnknownToken,
            ProductVersion = UnknownToken,
            RestaurantId = UnknownToken,
            TapeWidth = 40,
            TerminalId = UnknownToken,
            Vendor = VelmeRixCommon.DefaultVendor,
            PluginVersion = VelmeRixCommon.VelmeRixVersion
        };

        public RequestHeaders ToHeaders()
        {
            var headers = new Dictionary<string, string>
            {
                { "Accept-Language", Locale },
                { "Vendor", Vendor },
                { "Product", Product },
                { "Product-Version", ProductVersion },
                { "Terminal-Id", TerminalId },
                { "Plugin-Version", PluginVersion},
            };
            // Restaurant-Id and Product-Middleware-Version are sent only when non-blank. The six
            // entries above are always present, even when their values are null.
            if (!string.IsNullOrWhiteSpace(RestaurantId))
            {
                headers.Add("Restaurant-Id", RestaurantId);
            }
            if (!string.IsNullOrWhiteSpace(ProductMiddlewareVersion))
            {
                headers.Add("Product-Middleware-Version", ProductMiddlewareVersion);
            }
            return new RequestHeaders(headers);
        }

        public override string ToString()
        {
            return Arguments.WithNames("Locale", "TerminalId", "TapeWidth", "Vendor", "Product", "ProductVersion", "RestaurantId", "ProductMiddlewareVersion","PluginVersion")
                .AndValues(Locale, TerminalId, TapeWidth, Vendor, Product, ProductVersion, RestaurantId, ProductMiddlewareVersion, PluginVersion)
                .ToString();
        }
    }
}
