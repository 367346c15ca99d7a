/*
 * Builds printable receipt footers from a template by wrapping lines in markup and substituting
 * promocode placeholders. StringBuilder.Replace edits the builder in place and returns it, so the
 * Replace helpers chain. BuildXmlFooterForIiko wraps the template first, then replaces the
 * promocode text and then the QR placeholder. An empty promocode yields an empty QR substitute,
 * which removes the placeholder.
 */
using System;
using System.Text;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core
{
	public static class FooterFormatHelper
	{
		public const string PromocodePlaceholder = "{PromoCode}";
		public const string PromoQRCodePlaceholder = "{PromoQRCode}";

		public static StringBuilder ReplaceIikoQr(this StringBuilder stringBuilder, Promocode promocode, Uri webAppUri)
		{
			return stringBuilder.Replace(PromoQRCodePlaceholder, GetIikoQrSubstitude(promocode, webAppUri));
		}

		public static StringBuilder ReplaceRkeeperQr(this StringBuilder stringBuilder, Promocode promocode, Uri webAppUri)
		{
			return stringBuilder.Replace(PromoQRCodePlaceholder, GetRkeeperQrSubstitude(promocode, webAppUri));
		}

		public static StringBuilder ReplacePromoCodeXml(this StringBuilder stringBuilder, Promocode promocode)
		{
			return stringBuilder.Replace(PromocodePlaceholder, "<f2>"+promocode.PrintableValue+"</f2>");
		}
		public static StringBuilder ReplacePromoCode(this StringBuilder stringBuilder, string substitude)
		{
			return stringBuilder.Replace(PromocodePlaceholder,substitude);
		}

		public static string BuildXmlFooterForIiko(string template, Promocode promocode, Uri webAppUri)
		{
			var footer = ConvertToXmlFooter(template);
			var result = footer.ReplacePromoCodeXml(promocode).ReplaceIikoQr(promocode, webAppUri);
			return result.ToString();
		}

		/// <summary>
		/// Example: "A\nB" becomes
		/// "&lt;split&gt;&lt;left&gt;A&lt;/left&gt;\n&lt;left&gt;B&lt;/left&gt;\n&lt;/split&gt;",
		/// and null or whitespace gives "&lt;split&gt;&lt;/split&gt;". With \r\n input, each row
		/// keeps its trailing \r.
		/// </summary>
		public static StringBuilder ConvertToXmlFooter(string val)
		{
			var ret = new StringBuilder();
			ret.Append(@"<split>");
			if (!string.IsNullOrWhiteSpace(val))
			{
				foreach (var footerRow in val.Split('\n'))
				{
					ret.Append("<left>" + footerRow + @"</left>" + "\n");
				}
			}
			ret.Append(@"</split>");
			return ret;
		}

		public static string GetRkeeperQrSubstitude(Promocode promocode, Uri webAppUri)
		{
			if (promocode.IsEmpty)
			{
				return string.Empty;
			}
			var url = GetPromocodeActivationUri(promocode.PrintableValue, webAppUri);
			return string.Format("{0}\r\n<qrcode>{1}</qrcode>", url, url);
		}

		public static string GetIikoQrSubstitude(Promocode promocode, Uri webAppUri)
		{
			if (!promocode.IsEmpty)
			{
				return string.Format("{{UrlQRCode: {0}}}", GetPromocodeActivationUri(promocode.PrintableValue, webAppUri));
			}
			return string.Empty;
		}

		/// <summary>
		/// Each '#' becomes '-'. "code/..." is resolved relative to webAppUri, so the base path's
		/// last segment is kept only if it ends with a slash.
		/// </summary>
		private static Uri GetPromocodeActivationUri(string promocode, Uri webAppUri)
		{
			return new Uri(webAppUri, "code/" + promocode.Replace("#", "-"));
		}
	}
}
