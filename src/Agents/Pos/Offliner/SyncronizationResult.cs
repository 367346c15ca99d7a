/*
 * Models the outcomes of one sync run as a closed set of nested subclasses dispatched through a
 * visitor. Each Accept calls visitor.Visit(this), and the overload is picked by the subclass's
 * static type, so a consumer handles every case without type checks. Adding an outcome needs a new
 * Visit overload on the interface and in every visitor.
 */
using System;

namespace Agents.Pos.Offliner
{
	public abstract class SyncronizationResult
	{
		public abstract void Accept(ISyncronizationResultVisitor visitor);

		public interface ISyncronizationResultVisitor
		{
			void Visit(ExceptionalResult result);

			void Visit(SuccesfullyResult result);

			void Visit(EpochMismatchResult result);

			void Visit(RevisionMismatchResult result);

			void Visit(OfflineDeniedResult result);
		}

		public class ExceptionalResult : SyncronizationResult
		{
			public ExceptionalResult(Exception exception)
			{
				Exception = exception;
			}

			public Exception Exception { get; }

			/// <summary>
			/// Carries the exception thrown by the sync API call itself.
			/// </summary>
			public override void Accept(ISyncronizationResultVisitor visitor)
			{
				visitor.Visit(this);
			}
		}

		public class SuccesfullyResult : SyncronizationResult
		{
			public SuccesfullyResult(Epoch epoch)
			{
				Epoch = epoch;
			}

			public Epoch Epoch { get; }

			public override void Accept(ISyncronizationResultVisitor visitor)
			{
				visitor.Visit(this);
			}
		}

		/// <summary>
		/// The local epoch is captured before the database is recreated, so it shows the epoch in
		/// place when the mismatch was found.
		/// </summary>
		public class EpochMismatchResult : SyncronizationResult
		{
			public EpochMismatchResult(Epoch serverEpoch, Epoch localEpoch)
			{
				ServerEpoch = serverEpoch;
				LocalEpoch = localEpoch;
			}

			public Epoch ServerEpoch{ get; }

			public Epoch LocalEpoch { get; }

			public override void Accept(ISyncronizationResultVisitor visitor)
			{
				visitor.Visit(this);
			}
		}

		public class RevisionMismatchResult : SyncronizationResult
		{
			public RevisionMismatchResult(Epoch serverEpoch, Epoch localEpoch)
			{
				ServerEpoch = serverEpoch;
				LocalEpoch = localEpoch;
			}

			public Epoch ServerEpoch { get; }

			public Epoch LocalEpoch { get; }

			public override void Accept(ISyncronizationResultVisitor visitor)
			{
				visitor.Visit(this);
			}
		}

		public class OfflineDeniedResult : SyncronizationResult
		{
			public override void Accept(ISyncronizationResultVisitor visitor)
			{
				visitor.Visit(this);
			}
		}
	}
}
