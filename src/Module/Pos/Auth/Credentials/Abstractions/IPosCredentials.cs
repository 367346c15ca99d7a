namespace Module.Pos.Auth.Credentials.Abstractions
{
    /// <summary>
    /// Credentials of a POS: serialized as JSON into the body of the auth request; its schema goes in the ValidationSchema header.
    /// </summary>
    public interface IPosCredentials
    {
        string Schema { get; }
    }
}
