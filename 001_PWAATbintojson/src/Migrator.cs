using Newtonsoft.Json;
using static PWAAT_bin_to_json.LegacyTextUtils;
using static PWAAT_bin_to_json.TextUtils;

namespace PWAAT_bin_to_json;

public static class Migrator
{
	public static async Task MigrateBatch(string oldDirectory, string newDirectory, string outputDirectory)
	{
		if (!FileUtils.ValidateDirectory(oldDirectory))
			return;

		if (!FileUtils.ValidateDirectory(newDirectory))
			return;

		if (string.IsNullOrEmpty(outputDirectory))
		{
			Console.WriteLine("No output directory specified. Aborting batch migrate.");
			return;
		}

		// If the output directory does not exist, create it
		if (!Directory.Exists(outputDirectory))
		{
			Directory.CreateDirectory(outputDirectory);
		}

		// Find all json files in the old directory
		string[] oldFiles = Directory.GetFiles(oldDirectory, "*.json");

		// For each json file in the old directory, migrate it to the new format
		foreach (string oldFilePath in oldFiles)
		{
			// Extract file name from path
			string fileName = Path.GetFileName(oldFilePath);

			// Construct paths to new file and output file (only output file has the same name as the old file)
			string newFilePath = Path.Combine(newDirectory, fileName);

			// Ensure the corresponding file exists for both directories
			if (!File.Exists(newFilePath))
			{
				// Files present only in the new directory are never visited, since the loop runs
				// over the old directory.
				Console.WriteLine($"Corresponding new JSON file not found for {fileName}, skipping.");
				continue;
			}

			string outputFilePath = Path.Combine(outputDirectory, fileName);

			// Migrate the json files
			await MigrateInternal(oldFilePath, newFilePath, outputFilePath);
		}
	}

	public static async Task MigrateSingle(string oldJsonPath, string newJsonPath, string outputPath)
	{
		if (!FileUtils.ValidateInput(oldJsonPath, ".json"))
			return;

		if (!FileUtils.ValidateInput(newJsonPath, ".json"))
			return;

		await MigrateInternal(oldJsonPath, newJsonPath, outputPath);
	}

	private static async Task MigrateInternal(string oldJsonPath, string newJsonPath, string outputPath)
	{
		// Read the oldJsonPath .json file and load the data into a C# object
		string oldJson = await File.ReadAllTextAsync(oldJsonPath);
		// Deserialization yields null for a null or empty JSON document.
		LegacyTextUtils.TBinText? oldData = JsonConvert.DeserializeObject<LegacyTextUtils.TBinText>(oldJson);

		// Read the newJsonPath .json file and load the data into a C# object
		string newJson = await File.ReadAllTextAsync(newJsonPath);
		PWAATSerializedData? newData = JsonConvert.DeserializeObject<PWAATSerializedData>(newJson);

		// Check if both text lists are the same length
		if (oldData.TextList.Count != newData.TextList.Count)
		{
			Console.WriteLine("The number of text entries in the old and new JSON files do not match.");
			return;
		}

		for (int i = 0; i < oldData.TextList.Count; i++)
		{
			LegacyTextUtils.TextEntry oldItem = oldData.TextList[i];
			TextUtils.TextEntry newItem = newData.TextList[i];

			// Copy the translation from the old data to the new data
			newItem.Translation = oldItem.TextTranslate;
		}

		// Serialize the new data object to JSON
		string outputJson = JsonConvert.SerializeObject(newData, Formatting.Indented);

		// Save the JSON to the output file
		FileUtils.CheckAndChangeOutputExtension(ref outputPath, ".json");
		await File.WriteAllTextAsync(outputPath, outputJson);
		Console.WriteLine($"Migrated JSON has been successfully saved to {outputPath}");
	}
}
