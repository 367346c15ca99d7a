// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. Body of a request (JSON or multipart).
using System;

namespace TinyClient
{
    public interface IContent
    {
        string ContentType { get; }

        /// <summary>The body bytes; hostUri is the client's base address (multipart sub-requests name their host).</summary>
        byte[] GetBytes(Uri hostUri);
    }
}
