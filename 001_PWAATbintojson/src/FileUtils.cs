/*
 * Console-reporting checks used before reading or writing: file and directory existence,
 * case-insensitive extension matching, and forcing an output path onto a required extension;
 * failures print a message and return false or leave the path as is, rather than throw.
 */
namespace PWAAT_bin_to_json;

public static class FileUtils
{
	public static bool ValidateInput(string inputPath, string extension)
	{
		if (!File.Exists(inputPath))
		{
			Console.WriteLine("Input file does not exist.");
			return false;
		}

		if (!Path.GetExtension(inputPath).Equals(extension, StringComparison.InvariantCultureIgnoreCase))
		{
			Console.WriteLine($"Input file is not a {extension} file.");
			return false;
		}

		return true;
	}

	public static bool ValidateDirectory(string directoryPath)
	{
		if (!Directory.Exists(directoryPath))
		{
			Console.WriteLine("Directory does not exist.");
			return false;
		}
		return true;
	}

	public static void CheckAndChangeOutputExtension(ref string outputPath, string desiredExtension)
	{
		if (outputPath is null)
		{
			Console.WriteLine("ERROR: Output path cannot be null.");
			return;
		}

		// Check if the extension matches, ignoring case
		if (!Path.GetExtension(outputPath).Equals(desiredExtension, StringComparison.InvariantCultureIgnoreCase))
		{
			// Change the output file extension to the desired one
			Console.WriteLine($"Warning: Changing output file extension to {desiredExtension}");
			// For example "out/a.txt" with ".json" becomes "out/a.json", and "out/a" gets ".json"
			// appended.
			outputPath = Path.ChangeExtension(outputPath, desiredExtension);
		}
	}

}
