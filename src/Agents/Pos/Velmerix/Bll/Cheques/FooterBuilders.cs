/*
 * Keeps two footer builders together: one for a promocode footer and one for a failed-promocode
 * footer.
 */
namespace Agents.Pos.Velmerix.Bll.Cheques
{
	public class FooterBuilders
	{
		public IFooterBuilder PromocodeFooter { get; }
		public IFooterBuilder FailedPromocodeFooter { get; }
		public FooterBuilders(IFooterBuilder promocodeFooter, IFooterBuilder failedPromocodeFooter)
		{
			this.PromocodeFooter = promocodeFooter;
			this.FailedPromocodeFooter = failedPromocodeFooter;
		}
	}
}
