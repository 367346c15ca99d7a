/*
 * Card number with an optional track. The constructor accepts numbers of 4 to 16 characters and
 * throws ArgumentException otherwise, while default(Card) skips the check.
 */
namespace Agents.Pos.Core.ValueObjects
{
	public struct Card
	{
		public Card(string number, string track = null)
		{
			if (number.Length < 4)
			{
				throw new System.ArgumentException("small number length ");
			}

			if (number.Length > 16)
			{
				throw new System.ArgumentException("large number length");
			}
			Track = track;
			Number = number;
		}

		public string Number { get; }

		public string Track { get; }
	}
}
