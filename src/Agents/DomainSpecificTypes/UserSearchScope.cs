namespace Agents.DomainSpecificTypes
{
    using System;

    /// <summary>Where the backend searches a guest by the credential given.</summary>
    [Flags]
    public enum UserSearchScope
    {
        None = 0,
        Phone = 1,
        Card = 2,
        TrackNumber = 4,
        MagnetCard = 8,
        Id = 16,
        ByUserName = 32,
        Viewed = 128,
        Binded = 256,
        ByFirstMatch = 512,
        AndPhone = Phone,
        AndCard = Card,
        AndMagCode = MagnetCard,
        All = Phone | Card | TrackNumber | MagnetCard | Id | ByUserName,
        PaymentSystems = All,
    }
}
