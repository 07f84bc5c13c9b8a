// Stand-in for the outside BinaryIO library (no registry serves it): only what this project calls.
using System.Buffers.Binary;
using System.Text;

namespace BinaryIO;

public class ExtendedBinaryReader(Stream stream, Encoding encoding, Endianness endianness) : IDisposable
{
	private readonly Decoder _decoder = encoding.GetDecoder();

	public long Position => stream.Position;

	public long Length => stream.Length;

	public ushort ReadUInt16()
	{
		Span<byte> bytes = stackalloc byte[2];
		stream.ReadExactly(bytes);
		return endianness == Endianness.LittleEndian
			? BinaryPrimitives.ReadUInt16LittleEndian(bytes)
			: BinaryPrimitives.ReadUInt16BigEndian(bytes);
	}

	/// <summary>
	/// Reads characters in the reader's encoding up to and excluding a NUL character, or to the end
	/// of the stream.
	/// </summary>
	public string ReadString()
	{
		var text = new StringBuilder();
		byte[] oneByte = new byte[1];
		char[] chars = new char[2];
		while (stream.Read(oneByte, 0, 1) == 1)
		{
			int count = _decoder.GetChars(oneByte, 0, 1, chars, 0);
			if (count > 0 && chars[0] == '\0')
				break;
			text.Append(chars, 0, count);
		}
		_decoder.Reset();
		return text.ToString();
	}

	public void Dispose() => stream.Dispose();
}
