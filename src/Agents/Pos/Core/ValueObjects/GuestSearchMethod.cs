/*
 * Pairs a guest lookup value with the GuestUidType to search by, built through named factories.
 */
namespace Agents.Pos.Core.ValueObjects
{
	public struct GuestSearchMethod
	{
		public static GuestSearchMethod Empty => new GuestSearchMethod(null, GuestUidType.All);

		public static GuestSearchMethod ById(string id)
		{
			return new GuestSearchMethod(id, GuestUidType.Id);
		}

		public static GuestSearchMethod Card(string cardnumber)
		{
			return new GuestSearchMethod(cardnumber, GuestUidType.MagnetCard);
		}

		public static GuestSearchMethod Phone(string phone)
		{
			return new GuestSearchMethod(phone, GuestUidType.Phone);
		}

		public static GuestSearchMethod All(string something)
		{
			return new GuestSearchMethod(something, GuestUidType.All);
		}

		public GuestSearchMethod(string value, GuestUidType type)
		{
			Value = value;
			Type = type;
		}

		/// <summary>
		/// True for a null or whitespace Value whatever the Type, so Empty and All(" ") are both
		/// empty.
		/// </summary>
		public bool IsEmpty => string.IsNullOrWhiteSpace(Value);
		public string Value { get; }

		public GuestUidType Type { get; }
	}
}
