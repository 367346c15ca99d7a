/*
 * Mutable builder for TerminalInfo. Each property starts from the matching TerminalInfo.Default
 * value and can be replaced through a With method that returns the same builder for chaining.
 * Build copies the current values into a new TerminalInfo. A builder can be seeded from an
 * existing TerminalInfo and reused, and values changed after Build do not reach instances already
 * built.
 */
using Agents.Pos.Common;

namespace Agents.Pos.Velmerix.Bll
{
    public class TerminalInfoBuilder
    {
        /// <summary>
        /// Locale and ProductMiddlewareVersion also have public setters. The other values change
        /// only through their With methods or the copy constructor.
        /// </summary>
        public string Locale { get; set; } = TerminalInfo.Default.Locale;

        public string TerminalId { get; private set; } = TerminalInfo.Default.TerminalId;
        
        public string Vendor { get; private set; } = TerminalInfo.Default.Vendor;

        public string Product { get; private set; } = TerminalInfo.Default.Product;

        public string ProductVersion { get; private set; } = TerminalInfo.Default.ProductVersion;

        public string ProductMiddlewareVersion { get; set; } = TerminalInfo.Default.ProductMiddlewareVersion;

        public string RestaurantId { get; private set; } = TerminalInfo.Default.RestaurantId;

        public int TapeWidth { get; private set; } = TerminalInfo.Default.TapeWidth;

		public TerminalInfoBuilder()
		{
		}

		/// <summary>
		/// Copies all nine values from info, including PluginVersion, so calling Build right after
		/// returns an instance with the same values.
		/// </summary>
		public TerminalInfoBuilder(TerminalInfo info)
		{
            Locale = info.Locale;
            ProductMiddlewareVersion = info.ProductMiddlewareVersion;
            TerminalId = info.TerminalId;
            Product = info.Product;
            ProductVersion = info.ProductVersion;
            RestaurantId = info.RestaurantId;
            TapeWidth = info.TapeWidth;
            Vendor = info.Vendor;
            PluginVersion = info.PluginVersion;
        }

        public TerminalInfoBuilder WithLocale(string locale)
        {
            Locale = locale;
            return this;
        }

        public TerminalInfoBuilder WithTerminalId(string terminalId)
        {
            TerminalId = terminalId;
            return this;
        }

        public TerminalInfoBuilder WithVendor(string vendor)
        {
            Vendor = vendor;
            return this;
        }

        public TerminalInfoBuilder WithProduct(string product)
        {
            Product = product;
            return this;
        }

        public TerminalInfoBuilder WithProductVersion(string productVersion)
        {
            ProductVersion = productVersion;
            return this;
        }

        public TerminalInfoBuilder WithProductMiddlewareVersion(string productMiddlewareVersion)
        {
            ProductMiddlewareVersion = productMiddlewareVersion;
            return this;
        }

        public TerminalInfoBuilder WithRestaurantId(string restaurantId)
        {
            RestaurantId = restaurantId;
            return this;
        }

        public TerminalInfoBuilder WithTapeWidth(int tapeWidth)
        {
            TapeWidth = tapeWidth;
            return this;
        }

        /// <summary>
        /// Unlike the other properties this one has no initializer. It stays null unless set by the
        /// copy constructor or WithPluginVersion, and Build then passes null on.
        /// </summary>
        public string PluginVersion { get; private set; }

        public TerminalInfoBuilder WithPluginVersion(string pluginVersion)
        {
            PluginVersion = pluginVersion;
            return this;
        }

        /// <summary>
        /// Each call creates a new instance through the internal TerminalInfo constructor, which
        /// copies every property.
        /// </summary>
        public TerminalInfo Build()
        {
            return new TerminalInfo(this);
        }
        public override string ToString()
        {
            return Arguments.WithNames("Locale", "TerminalId", "TapeWidth", "Vendor", "Product", "ProductVersion", "RestaurantId", "ProductMiddlewareVersion", "PluginVersion")
                .AndValues(Locale, TerminalId, TapeWidth, Vendor, Product, ProductVersion, RestaurantId, ProductMiddlewareVersion, PluginVersion)
                .ToString();
        }
    }
}
