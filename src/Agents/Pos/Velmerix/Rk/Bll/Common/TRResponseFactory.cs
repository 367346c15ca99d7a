/*
 * Turns a cheque footer string into a print document. The footer is split into a QR code, between
 * the first qrcode start and end tags matched case-insensitively, and the plain text outside those
 * tags. The plain text is cut at whitespace into pieces no wider than the page, the pieces are
 * packed into entries, and the first fourteen entries fill the numbered text slots. A found QR
 * code goes into the QR slot and also into Text09. The public overloads differ only in where the
 * footer string comes from.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;

namespace Agents.Pos.Velmerix.Rk.Bll.Common
{
	public static class TRResponseFactory
	{
		/// <summary>
		/// The tags are lower case because matching runs on a lower-cased copy of the footer.
		/// </summary>
		const string QrCodeStartTag = "<qrcode>";
		const string QrCodeEndTag = "</qrcode>";

		[System.Obsolete]
		public static PrintDocument GetPrintDocument(CloseResult closeResult, PrintInfo print)
		{
			return GenPrintDocument(closeResult?.ChequeFooter, print);
		}

		public static PrintDocument GetPrintDocument(ChequeFooterResult chequeFooterResult, PrintInfo print)
		{
			return GenPrintDocument(chequeFooterResult?.ChequeFooter, print);
		}

		public static PrintDocument GetPrintDocument(CheckinResult checkinResult, PrintInfo print)
		{
			return GenPrintDocument(checkinResult?.ChequeFooter, print);
		}
		public static PrintDocument GetPrintDocument(IHasFooter foter, PrintInfo print)
		{
            return GenPrintDocument(foter?.ChequeFooter, print);
        }
		/// <summary>
		///     Возвращает значение тегов qrcode, либо NULL
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string ExtractFooterQrCode(this string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return null;
			}
			string lChequeFooter = value.ToLowerInvariant();
			if (!(lChequeFooter.Contains(QrCodeStartTag) && lChequeFooter.Contains(QrCodeEndTag)))
			{
				return null;
			}
			int start = lChequeFooter.IndexOf(QrCodeStartTag, System.StringComparison.InvariantCulture);
			int end = lChequeFooter.IndexOf(QrCodeEndTag, System.StringComparison.InvariantCulture);
			// Null when the end tag comes before the start tag or nothing lies between them. For
			// "Thanks<qrcode>ABC</qrcode>", start is 6, content begins at 14, end is 17, and the 3
			// characters "ABC" are returned.
			if (start > end)
			{
				return null;
			}
			if (end - (start + QrCodeStartTag.Length) <= 0)
			{
				return null;
			}
			return value.Substring(start + QrCodeStartTag.Length, end - (start + QrCodeStartTag.Length));
		}
		/// <summary>
		///     Возвращает значение без тегов qrcode или все значение (value), если теги отсутствуют
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string ExtractFooterPlainText(this string value)
		{
			// Gives null for blank input, and the input unchanged when either tag is missing.
			if (string.IsNullOrWhiteSpace(value))
			{
				return null;
			}
			var sb = new StringBuilder();
			string lChequeFooter = value.ToLowerInvariant();
			if (lChequeFooter.Contains(QrCodeStartTag) && lChequeFooter.Contains(QrCodeEndTag))
			{
				int start = lChequeFooter.IndexOf(QrCodeStartTag, System.StringComparison.InvariantCulture);
				int end = lChequeFooter.IndexOf(QrCodeEndTag, System.StringComparison.InvariantCulture);
				// Joins the text before the start tag and the text after the end tag, each
				// followed by a line break. Math.Max keeps the first length at 0 when the start
				// tag opens the string.
				sb.AppendLine(value.Substring(0, System.Math.Max(start - 1, 0))).AppendLine(value.Substring(end + QrCodeEndTag.Length, value.Length - (end + QrCodeEndTag.Length)));
				return sb.ToString();
			}
			return value;
		}

		static System.Collections.Generic.IEnumerable<string> ToChequeFooterRawLines(this string value, PrintInfo print)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return null;
			}
			// Skips leading whitespace, then captures 1 to PageWidth characters that end just
			// before whitespace or the end of the text. With width 10, "hello big world" yields
			// "hello big" and "world".
			var pattern = @"\s*(.{1," + $"{print.PageWidth}" + @"})(?=\s|$)";

			return Regex.Matches(value, pattern).Cast<Match>()
				.Select(m => m.Groups[1].Value).ToArray();
		}

		static System.Collections.Generic.IEnumerable<string> ToChequeFooterLines(this System.Collections.Generic.IEnumerable<string> values, PrintInfo print)
		{
			System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
			if (values != null && values.Any())
			{
				var currentLength = 0;
				var sb = new StringBuilder();
				foreach (var value in values)
				{
					// Packs pieces into one entry while their summed length stays within
					// PageWidth. The inserted line breaks are not counted. With width 10, "hello"
					// and "big" (8 characters) share an entry, and "world" (8 + 5 = 13) starts a
					// new one.
					if (currentLength + value.Length <= print.PageWidth)
					{
						sb.AppendLine(value);
						currentLength += value.Length;
					}					
					else
					{
						result.Add(sb.ToString().Trim());
						sb.Clear();
						sb.AppendLine(value);
						currentLength = value.Length;
					}					
				}

				// Flushes the last entry, which the loop itself never adds.
				if (!string.IsNullOrWhiteSpace(sb.ToString()))
				{
					result.Add(sb.ToString().Trim());
				}					
			}
			return result.ToArray();
		}
		static DocumentData ToDocumentData(this System.Collections.Generic.IEnumerable<string> values)
		{
			if (values == null)
			{
				return null;
			}
			if (!values.Any())
			{
				return null;
			}
			var result = new DocumentData();
			// Only the first 14 entries are placed; further ones are dropped and unused slots are
			// left unset.
			for (var i = 0; i < 14 && i < values.Count(); i++)
			{
				switch (i)
				{
					case 0:
						result.Text00 = values.ElementAt(i);
						break;
					case 1:
						result.Text01 = values.ElementAt(i);
						break;
					case 2:
						result.Text02 = values.ElementAt(i);
						break;
					case 3:
						result.Text03 = values.ElementAt(i);
						break;
					case 4:
						result.Text04 = values.ElementAt(i);
						break;
					case 5:
						result.Text05 = values.ElementAt(i);
						break;
					case 6:
						result.Text06 = values.ElementAt(i);
						break;
					case 7:
						result.Text07 = values.ElementAt(i);
						break;
					case 8:
						result.Text08 = values.ElementAt(i);
						break;
					case 9:
						result.Text09 = values.ElementAt(i);
						break;
					case 10:
						result.Text10 = values.ElementAt(i);
						break;
					case 11:
						result.Text11 = values.ElementAt(i);
						break;
					case 12:
						result.Text12 = values.ElementAt(i);
						break;
					case 13:
						result.Text13 = values.ElementAt(i);
						break;
				}
			}

			return result;
		}



		/// <summary>
		/// print and its PrintDocument are dereferenced without checks, even for a blank footer.
		/// </summary>
		static PrintDocument GenPrintDocument(string chequeFooter, PrintInfo print)
		{
			// A blank or whitespace footer yields a document carrying only the code, with no
			// DocumentData assigned.
			if (string.IsNullOrWhiteSpace(chequeFooter?.Trim()))
			{
				return new PrintDocument
				{
					Code = print.PrintDocument.Code
				};
			}

			string ChequeFooterQrCode = chequeFooter.ExtractFooterQrCode();
			string ChequeFooterPlainText = chequeFooter.ExtractFooterPlainText();
			var result = new PrintDocument
			{
				Code = print.PrintDocument.Code,
				DocumentData = ChequeFooterPlainText
					?.ToChequeFooterRawLines(print)
					?.ToChequeFooterLines(print)
					?.ToDocumentData()
			};
			// Guarantees a DocumentData exists, so a QR code can still be stored when there is no
			// plain text.
			if (result.DocumentData == null)
			{
				result.DocumentData = new DocumentData();
			}
			
			if (!string.IsNullOrWhiteSpace(ChequeFooterQrCode))
			{
				result.DocumentData.QrCode = ChequeFooterQrCode;
				// Overwrites whatever tenth text entry was placed in Text09.
				result.DocumentData.Text09 = ChequeFooterQrCode;
			}

			return result;
		}
	}
}
