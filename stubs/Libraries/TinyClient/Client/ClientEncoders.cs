// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. "deflate" content coding (raw DEFLATE, as System.IO.Compression.DeflateStream writes it).
using System.IO;
using System.IO.Compression;

namespace TinyClient.Client
{
    public static class ClientEncoders
    {
        public static readonly IContentEncoder Deflate = new DeflateEncoder();

        private sealed class DeflateEncoder : IContentEncoder
        {
            public string Name => "deflate";

            public byte[] Encode(byte[] data)
            {
                using (var output = new MemoryStream())
                {
                    using (var deflate = new DeflateStream(output, CompressionMode.Compress, true))
                    {
                        deflate.Write(data, 0, data.Length);
                    }
                    return output.ToArray();
                }
            }

            public byte[] Decode(byte[] data)
            {
                using (var input = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    input.CopyTo(output);
                    return output.ToArray();
                }
            }
        }
    }
}
