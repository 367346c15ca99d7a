/*
 * Builds an immutable command that binds a guest to an order. It takes the guest search method's
 * value as the credential and turns its id type into a user search scope.
 */
using System;
using Agents.DomainSpecificTypes;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core.Commands
{
    public class BindUserToOrderCommand : IOrderCommand
    {
        public BindUserToOrderCommand(Guid orderId, GuestSearchMethod searchMethod, bool? foundByTrackNumber)
        {
            OrderId = orderId;
            Credential = searchMethod.Value;
            // Maps the guest id type to a search scope. Because CardNumber, QrLogin and Auto are
            // aliases, they reach the MagnetCard, Id and All cases. Barcode, QRCode, LongCode,
            // TrackNumber, ExtId and InternalId fall to the default case and throw
            // ArgumentOutOfRangeException.
            switch (searchMethod.Type)
            {
                case GuestUidType.Phone:
                    this.SearchScope = UserSearchScope.Phone;
                    break;

                case GuestUidType.MagnetCard:
                    // A magnet card search becomes TrackNumber scope only when foundByTrackNumber
                    // is exactly true. Both false and null give MagnetCard scope.
                    if (foundByTrackNumber == true)
                    {
                        this.SearchScope = UserSearchScope.TrackNumber;
                    }
                    else
                    {
                        this.SearchScope = UserSearchScope.MagnetCard;
                    }
                    break;


                case GuestUidType.Id:
                    this.SearchScope = UserSearchScope.Id;
                    break;

                case GuestUidType.All:
                    this.SearchScope = UserSearchScope.All;
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public string Credential { get; }
        public UserSearchScope SearchScope { get; }
        public Guid OrderId { get; }
    }
}
