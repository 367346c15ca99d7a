/*
 * Wraps a delegate that yields the current POS credentials and calls it again on every request, so
 * credentials that change later are picked up. Callers choose between receiving null and getting
 * CredentialsAreUndefinedExcepion when none are set.
 */
using System;
using Module.Pos.Auth.Credentials.Abstractions;


namespace Agents.Pos.ApiClientBase
{
    public class CredentialsLocator
    {
        public static CredentialsLocator VariableCredentials(Func<IPosCredentials> locator)
        {
            return new CredentialsLocator(locator);
        }

        public CredentialsLocator(Func<IPosCredentials> locator )
        {
            this.locator = locator;
        }

        public IPosCredentials GetOrNull()
        {
            return locator();
        }

        public IPosCredentials GetOrThrow()
        {
            var credentials = locator();
            if (credentials == null) throw new CredentialsAreUndefinedExcepion();
            return credentials;
        }

        private readonly Func<IPosCredentials> locator;
    }
}
