/*
 * Guest identifier kinds. CardNumber, QrLogin and Auto share the values of MagnetCard, Id and All,
 * so a switch treats each alias the same as its target.
 */
namespace Agents.Pos.Core.ValueObjects
{
    public enum GuestUidType
    {
        Phone = 0,

        MagnetCard = 1,

        Id = 2,

        Barcode = 3,

        QRCode = 4,

        LongCode = 5,

        All = 6,

        CardNumber = MagnetCard,

        QrLogin = Id,

        Auto = All,

        TrackNumber = 7,

        ExtId = 8,

        InternalId = 9
    }
}
