/*
 * Immutable holder of a card value, either track data or a card number, and a phone number, both
 * set once by the constructor.
 */
namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class CardAndPhone
    {
        public CardAndPhone(string cardTrackOrNumber, string phoneNumber)
        {
            CardTrackOrNumber = cardTrackOrNumber;
            PhoneNumber = phoneNumber;
        }

        public string CardTrackOrNumber { get; }

        public string PhoneNumber { get; }
    }
}
