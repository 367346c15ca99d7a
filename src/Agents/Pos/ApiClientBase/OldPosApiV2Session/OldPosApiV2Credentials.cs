/*
 * Login/password pair for the older session endpoint. The constructor rejects null, empty or
 * whitespace values and uses the parameter name as the ArgumentException message.
 */
using System;

namespace Agents.Pos.ApiClientBase.OldPosApiV2Session
{
    public sealed class PosApiV2Credentials
    {
        public string Login { get; }
        public string Password { get; }

        public PosApiV2Credentials(string login, string password)
        {
            if (string.IsNullOrWhiteSpace(login)) throw new ArgumentException(nameof(login));
            if (string.IsNullOrWhiteSpace(password)) throw new ArgumentException(nameof(password));
            Login = login;
            Password = password;
        }
    }
}
