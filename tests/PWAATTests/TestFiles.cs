using System.Reflection;
using System.Text;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PWAATTests;

/// <summary>
/// A fresh temporary folder per test, and the command-line programs run through their own entry
/// points with the console captured.
/// </summary>
public abstract class TestFiles : IDisposable
{
	protected readonly string Root = Directory.CreateTempSubdirectory("pwaat-tests-").FullName;

	protected string PathOf(params string[] parts) => Path.Combine([Root, .. parts]);

	protected string Folder(string name) => Directory.CreateDirectory(PathOf(name)).FullName;

	protected static string Run(Assembly program, params string[] args)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			program.EntryPoint!.Invoke(null, [args]);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>A decrypted .bin/.cho table: u16 index, UTF-16LE text, NUL.</summary>
	protected static byte[] Table(params (ushort Index, string Text)[] entries)
	{
		var bytes = new List<byte>();
		foreach (var (index, text) in entries)
		{
			bytes.AddRange(BitConverter.GetBytes(index));
			bytes.AddRange(Encoding.Unicode.GetBytes(text + '\0'));
		}
		return bytes.ToArray();
	}

	public void Dispose() => Directory.Delete(Root, true);
}
