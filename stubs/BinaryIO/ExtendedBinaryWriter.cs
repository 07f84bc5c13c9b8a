// Stand-in for the outside BinaryIO library (no registry serves it): only what this project calls.
using System.Buffers.Binary;
using System.Text;

namespace BinaryIO;

public class ExtendedBinaryWriter(Stream stream, Encoding encoding, Endianness endianness) : IDisposable, IAsyncDisposable
{
	public void Write(ushort value)
	{
		Span<byte> bytes = stackalloc byte[2];
		if (endianness == Endianness.LittleEndian)
			BinaryPrimitives.WriteUInt16LittleEndian(bytes, value);
		else
			BinaryPrimitives.WriteUInt16BigEndian(bytes, value);
		stream.Write(bytes);
	}

	/// <summary>
	/// Writes the text in the writer's encoding, then a NUL character when nullTerminated is true.
	/// </summary>
	public void WriteString(string text, bool nullTerminated)
	{
		stream.Write(encoding.GetBytes(nullTerminated ? text + '\0' : text));
	}

	public void Dispose() => stream.Dispose();

	public ValueTask DisposeAsync() => stream.DisposeAsync();
}
