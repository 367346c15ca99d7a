/*
 * Holds an epoch number with separate small and large revision counters as an immutable value;
 * Empty is all zeros and New starts an epoch with both revisions at zero.
 */
namespace Agents.Pos.Offliner
{
	public struct Epoch
	{
		public static Epoch Empty
		{
			get { return new Epoch(0, 0, 0); }
		}

		public static Epoch New(int value)
		{
			return new Epoch(value, 0, 0);
		}

		public Epoch(int number, long smallRevision, long largeRevision)
		{
			Number = number;
			SmallRevision = smallRevision;
			LargeRevision = largeRevision;
		}

		public int Number { get; }

		public long SmallRevision { get; }

		public long LargeRevision { get; }

		public override string ToString()
		{
			return $"[E: {Number}], [L: {LargeRevision}], [S: {SmallRevision}]";
		}
	}
}
