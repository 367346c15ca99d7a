/*
 * Builds an XML cheque footer. The template is converted to XML form, then the promocode and QR
 * placeholder are substituted, with no width wrapping.
 */
namespace Agents.Pos.Velmerix.Bll.Cheques
{
	using System;
	using ApiV2.ApiClient.Batching;
	using ApiV2.ApiClient.Subrequests;
	using Core;
	using Core.ValueObjects;

	public class XmlFooterBuilder : IFooterBuilder
	{
		private readonly string template;
		private readonly Uri					webAppUri;

		public XmlFooterBuilder(string template, Uri webAppUri)
		{
			this.template = template;
			this.webAppUri = webAppUri;
		}

		public string CreateFooterWith(Promocode promocode)
		{
			// An empty promocode or a blank template short-circuits to an empty string before any
			// conversion.
			return promocode.IsEmpty || string.IsNullOrWhiteSpace(template)
				? string.Empty
				:
				FooterFormatHelper.ReplaceRkeeperQr(
						FooterFormatHelper.ReplacePromoCodeXml(
							FooterFormatHelper.ConvertToXmlFooter(this.template), promocode), promocode, webAppUri)
					.ToString();
		}

		public ISubRequest<string[]> GetRequestChequeFooterSubRequest(Guid orderId)
		{
			// Unlike the text builder, this requests the footer without a tape width.
			return new GetChequeFooterSubRequest(orderId);
		}
	}
}
