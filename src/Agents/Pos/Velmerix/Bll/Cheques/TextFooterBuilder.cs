/*
 * Builds a plain-text cheque footer. It fills a template with the promocode and a QR placeholder,
 * then wraps the text to the tape width.
 */
namespace Agents.Pos.Velmerix.Bll.Cheques
{
	using System;
	using System.Text;
	using ApiV2.ApiClient.Batching;
	using ApiV2.ApiClient.Subrequests;
	using Core;
	using Core.DalInterfaces;
	using Core.ValueObjects;
	using Helpers;

	public class TextFooterBuilder : IFooterBuilder
	{
		private readonly int						tapeWidth;
		private readonly string						template;
		private readonly Uri						webAppUri;
		private readonly IOrganizationRepository	organizationRepository;

		public TextFooterBuilder(int tapeWidth, string template, Uri webAppUri,
			IOrganizationRepository organizationRepository = null)
		{
			this.tapeWidth = tapeWidth;
			this.template = template;
			this.webAppUri = webAppUri;
			this.organizationRepository = organizationRepository;
		}

		public string CreateFooterWith(Promocode promocode)
		{
			// The organization's footer template takes precedence. A missing repository or any
			// null along the chain falls back to the constructor template.
			var inputTemplate = organizationRepository?.GetOrNull()?.GetSettings()?.СhangeableSettings?.FooterForUnknownUser;
			if (string.IsNullOrWhiteSpace(inputTemplate))
				inputTemplate = template;

			// A blank template or an empty promocode yields an empty string rather than a partly
			// filled template.
			if (string.IsNullOrWhiteSpace(inputTemplate) || promocode.IsEmpty)
				return string.Empty;

			var stringValue = FooterFormatHelper
					.ReplaceRkeeperQr(FooterFormatHelper.ReplacePromoCode(new StringBuilder(inputTemplate), promocode.PrintableValue), promocode, webAppUri)
				.ToString();
			// A width of zero or less disables wrapping. For example, 32 is passed to WordWrap as
			// the line limit.
			if (this.tapeWidth >= 1)
			{
				return TranslytHelper.WordWrap(stringValue, this.tapeWidth);
			}

			return stringValue;
		}

		public ISubRequest<string[]> GetRequestChequeFooterSubRequest(Guid orderId)
		{
			// The sub-request carries the same tape width along with the order id.
			return new GetChequeFooterFormattedSubRequest(tapeWidth, orderId);
		}
	}
}
