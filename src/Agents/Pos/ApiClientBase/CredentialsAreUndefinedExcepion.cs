/*
 * Exception signalling that no POS credentials are available; CredentialsLocator.GetOrThrow raises
 * it when its delegate returns null.
 */
using System;

namespace Agents.Pos.ApiClientBase
{
    public class CredentialsAreUndefinedExcepion : Exception
    {
        public CredentialsAreUndefinedExcepion(string message) : base(message)
        {
            
        }

        public CredentialsAreUndefinedExcepion()
        {
            
        }
    }
}
