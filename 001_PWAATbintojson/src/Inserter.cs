using BinaryIO;
using Newtonsoft.Json;
using System.Text;
using static PWAAT_bin_to_json.TextUtils;

namespace PWAAT_bin_to_json;

public static class Inserter
{
	public static async Task InsertBatch(string inputDirectory, string outputDirectory, bool encrypt = true)
	{
		if (!FileUtils.ValidateDirectory(inputDirectory))
			return;

		if (string.IsNullOrEmpty(outputDirectory))
		{
			Console.WriteLine("No output directory specified. Aborting batch insert.");
			return;
		}

		if (!Directory.Exists(outputDirectory))
		{
			Directory.CreateDirectory(outputDirectory);
		}

		string[] inputFiles = Directory.GetFiles(inputDirectory, "*.json", SearchOption.TopDirectoryOnly);

		foreach (string inputFile in inputFiles)
		{
			string fileName = Path.GetFileNameWithoutExtension(inputFile);
			// The .bin here is provisional; InsertInternal replaces it with the extension of
			// FileName stored in the JSON, so .cho sources come back as .cho. A name.cho.json,
			// extracted beside a name.bin, already ends in .cho and comes back as name.cho.
			bool cho = Path.GetExtension(fileName).Equals(".cho", StringComparison.InvariantCultureIgnoreCase);
			string outputPath = Path.Combine(outputDirectory, cho ? fileName : fileName + ".bin");
			await InsertInternal(inputFile, outputPath, encrypt);
		}
	}

	public static async Task InsertSingle(string inputPath, string outputPath, bool encrypt = true)
	{
		if (!FileUtils.ValidateInput(inputPath, ".json"))
			return;

		await InsertInternal(inputPath, outputPath, encrypt);
	}

	private static async Task InsertInternal(string inputPath, string outputPath, bool encrypt = true)
	{
		Console.WriteLine($"Inserting text from {inputPath} to {outputPath}");
		// Read the .json file and load the data into a C# object
		string json = await File.ReadAllTextAsync(inputPath);
		PWAATSerializedData? data = JsonConvert.DeserializeObject<PWAATSerializedData>(json);

		// Create a memory stream and set the writing endianness
		using var memoryStream = new MemoryStream();
		await using var writer = new ExtendedBinaryWriter(memoryStream, Encoding.Unicode, Endianness.LittleEndian);

		// Write the data out into a memory stream
		foreach (var entry in data.TextList.OrderBy(i => i.Index))
		{
			string output = entry.Translation;
			// An empty or absent translation falls back to Original, so an entry can never be
			// written as an empty string.
			if (string.IsNullOrEmpty(output)) // json.NET will set this to null if it does not exist, which is acceptable because it eliminates overhead
			{
				output = entry.Original;
			}
			// Breaks are parked on \x01 so the full-width conversion leaves them alone; they must
			// become plain commas again afterwards.
			output = output.Replace("<Break>", "\x01"); // Replace pseudo-ascii line break with a safer control character
			output = TextUtils.ToFullWidthChars(output); // Convert to full width now that translations are injected
			output = output.Replace("\x01", ","); // Restore line breaks
			// Index is cast to ushort, so values above 65535 wrap around.
			ushort index = (ushort)entry.Index;
			writer.Write(index);
			writer.WriteString(output, true);
		}

		// Get the data out of the memory stream, encrypt it, then save it to file
		byte[] serialized = memoryStream.ToArray();
		string extension = Path.GetExtension(data.FileName);
		FileUtils.CheckAndChangeOutputExtension(ref outputPath, extension);

		if (encrypt)
		{
			byte[] encrypted = Cryptography.Encrypt(serialized);
			await File.WriteAllBytesAsync(outputPath, encrypted);
		}
		else
		{
			await File.WriteAllBytesAsync(outputPath, serialized);
		}
		Console.WriteLine($"{outputPath} has been successfully inserted.");
	}
}
