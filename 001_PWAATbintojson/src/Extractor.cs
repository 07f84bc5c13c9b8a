using BinaryIO;
using Newtonsoft.Json;
using static PWAAT_bin_to_json.TextUtils;

namespace PWAAT_bin_to_json;

public static class Extractor
{
	public static async Task ExtractBatch(string inputDirectory, string outputDirectory)
	{
		if (!FileUtils.ValidateDirectory(inputDirectory))
			return;

		if (string.IsNullOrEmpty(outputDirectory))
		{
			Console.WriteLine("No output directory specified. Aborting batch extract.");
			return;
		}

		if (!Directory.Exists(outputDirectory))
		{
			Directory.CreateDirectory(outputDirectory);
		}

		string[] binFiles = Directory.GetFiles(inputDirectory, "*.bin", SearchOption.TopDirectoryOnly);
		string[] choFiles = Directory.GetFiles(inputDirectory, "*.cho", SearchOption.TopDirectoryOnly);
		// .cho files are appended after .bin files.
		binFiles = binFiles.Concat(choFiles).ToArray();

		foreach (string binFile in binFiles)
		{
			// Only the base name is kept, except for a .cho beside a .bin of the same name: it
			// keeps its extension (name.cho.json), so neither output overwrites the other.
			bool clash = choFiles.Contains(binFile) && File.Exists(Path.ChangeExtension(binFile, ".bin"));
			string outputPath = Path.Combine(outputDirectory, (clash ? Path.GetFileName(binFile) : Path.GetFileNameWithoutExtension(binFile)) + ".json");
			await ExtractInternal(binFile, outputPath);
		}
	}

	public static async Task ExtractSingle(string inputPath, string outputPath)
	{
		// Accepts either extension; when both checks fail, both rejection messages are printed.
		if (!FileUtils.ValidateInput(inputPath, ".bin") && !FileUtils.ValidateInput(inputPath, ".cho"))
			return;

		await ExtractInternal(inputPath, outputPath);
	}

	private static async Task ExtractInternal(string inputPath, string outputPath)
	{
		Console.WriteLine($"Extracting text from {inputPath} to {outputPath}");
		// Read the encrypted file and decrypt it
		byte[] fileData = await File.ReadAllBytesAsync(inputPath);
		byte[] decryptedData = Cryptography.Decrypt(fileData);

		// Create a memory stream and set the reading endianness
		using var memoryStream = new MemoryStream(decryptedData);
		using var reader = new ExtendedBinaryReader(memoryStream, System.Text.Encoding.Unicode, Endianness.LittleEndian);

		// Parse text data out of decrypted binary and make a list out of it
		var textList = new List<TextEntry>();
		// Stops when fewer than 2 bytes remain, so a trailing single byte is ignored instead of
		// failing the 16-bit index read.
		while (reader.Position + 2 <= reader.Length)
		{
			ushort index = reader.ReadUInt16();
			string text = reader.ReadString();
			// Set Original and Translation to the same value
			text = text.Replace(",", "<Break>"); // Make the commas human readable in the final json file
			text = TextUtils.ToHalfWidthChars(text); // Translators will find full width characters confusing
			// Translation starts equal to Original, so an untouched entry inserts back as the
			// original text.
			var textItem = new TextEntry { Index = index, Original = text, Translation = text };
			textList.Add(textItem);
		}

		// Create JSON object and serialize it to file
		string contents = JsonConvert.SerializeObject(new PWAATSerializedData
		{
			FileName = Path.GetFileName(inputPath),
			TextList = textList
		},
		Formatting.Indented);

		// Check if we should change the output file extension to .json and write the file
		FileUtils.CheckAndChangeOutputExtension(ref outputPath, ".json");
		await File.WriteAllTextAsync(outputPath, contents);
		Console.WriteLine($"{outputPath} has been successfully extracted.");
	}

	public static async Task DecryptBatch(string inputDirectory, string outputDirectory)
	{
		if (!FileUtils.ValidateDirectory(inputDirectory))
			return;

		if (string.IsNullOrEmpty(outputDirectory))
		{
			Console.WriteLine("No output directory specified. Aborting batch decrypt.");
			return;
		}

		if (!Directory.Exists(outputDirectory))
		{
			Directory.CreateDirectory(outputDirectory);
		}

		string[] binFiles = Directory.GetFiles(inputDirectory, "*.bin", SearchOption.TopDirectoryOnly);
		string[] choFiles = Directory.GetFiles(inputDirectory, "*.cho", SearchOption.TopDirectoryOnly);
		binFiles = binFiles.Concat(choFiles).ToArray();

		foreach (string binFile in binFiles)
		{
			// Keeps the full file name with extension, unlike extraction, so same-named .bin and
			// .cho files stay separate.
			string outputPath = Path.Combine(outputDirectory, Path.GetFileName(binFile));
			await DecryptInternal(binFile, outputPath);
		}
	}

	public static async Task DecryptSingle(string inputPath, string outputPath)
	{
		if (!FileUtils.ValidateInput(inputPath, ".bin") && !FileUtils.ValidateInput(inputPath, ".cho"))
			return;

		await DecryptInternal(inputPath, outputPath);
	}

	private static async Task DecryptInternal(string inputPath, string outputPath)
	{
		Console.WriteLine($"Decrypting text from {inputPath} to {outputPath}");
		// Read the encrypted file and decrypt it
		byte[] fileData = await File.ReadAllBytesAsync(inputPath);
		byte[] decryptedData = Cryptography.Decrypt(fileData);

		// Detect the input file extension and assume the output file extension is the same
		string inputExtension = Path.GetExtension(inputPath);
		FileUtils.CheckAndChangeOutputExtension(ref outputPath, inputExtension);

		// Save decrypted binary file
		await File.WriteAllBytesAsync(outputPath, decryptedData);
		Console.WriteLine($"{outputPath} has been successfully decrypted.");
	}
}
