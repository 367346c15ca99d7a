// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. A content coding (Content-Encoding / Accept-Encoding name + transform).
namespace TinyClient
{
    public interface IContentEncoder
    {
        string Name { get; }

        byte[] Encode(byte[] data);

        byte[] Decode(byte[] data);
    }
}
