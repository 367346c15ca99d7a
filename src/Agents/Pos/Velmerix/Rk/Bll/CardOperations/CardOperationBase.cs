/*
 * Base for the card operations. It holds the injected services and the request parameter as
 * read-only properties, and routes ICardOperation.Execute to the subclass's protected Execute. It
 * also carries an optional global request id, set by a fluent call that returns the same instance,
 * so the id can be chained in before Execute.
 */
using System;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Module.Rk7XmlInterface.Client;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
	public abstract class CardOperationBase : ICardOperation, IGlobalRequestable<ICardOperation>
	{
		protected abstract GetCardInfoExResp Execute();

		protected IVelmerixWorkflow PosOperationFactory { get; }
		protected IOperationExecutor PosOperationExecutor { get; }
		protected MetricSender PosMetricSender { get; }
		protected Rk7XmlInterfaceClient Rk7Client { get; }
		protected Rk7XmlInterfaceCredentials Rk7Credentials { get; }
		protected RkAppSettings Settings { get; }
		protected GetCardInfoExParam Param { get; }

		/// <summary>
		/// No argument is checked, and the operations above pass null for everything except param,
		/// so their Execute must not touch the other properties.
		/// </summary>
		public CardOperationBase(IVelmerixWorkflow posOperationFactory, IOperationExecutor posOperationExecutor, MetricSender posMetricSender, Rk7XmlInterfaceClient rk7Client, Rk7XmlInterfaceCredentials rk7Credentials, RkAppSettings settings, GetCardInfoExParam param)
		{
			PosOperationFactory = posOperationFactory;
			PosOperationExecutor = posOperationExecutor;
			PosMetricSender = posMetricSender;
			Rk7Client = rk7Client;
			Rk7Credentials = rk7Credentials;
			Settings = settings;
			Param = param;
		}

		GetCardInfoExResp ICardOperation.Execute()
		{
			return Execute();
		}

		public ICardOperation SetGlobalRequestId(Guid globalRequestId)
		{
			this.GlobalRequestId = globalRequestId;
            return this;
		}

		/// <summary>
		/// Null until SetGlobalRequestId has been called.
		/// </summary>
		public Guid? GlobalRequestId { get; private set; }
	}
}
