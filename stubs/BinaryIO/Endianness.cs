// Stand-in for the outside BinaryIO library (no registry serves it): only what this project calls.
namespace BinaryIO;

public enum Endianness
{
	LittleEndian,
	BigEndian
}
