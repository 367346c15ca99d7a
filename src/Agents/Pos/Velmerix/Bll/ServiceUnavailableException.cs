/*
 * Exception whose fixed message is the ServiceUnavailable text from ClientResources.
 */
using System;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Resources;

namespace Agents.Pos.Velmerix.Bll
{
    public sealed class ServiceUnavailableException : InvalidOperationException
    {
        public ServiceUnavailableException() : base(ClientResources.ServiceUnavailable)
        {
        }
    }
}
