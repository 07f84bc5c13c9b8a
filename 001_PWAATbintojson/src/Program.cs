/*
 * Parses positional arguments as mode, operation, then paths, and dispatches to the extract,
 * decrypt, insert or migrate routines in single-file or batch form. The mode match is
 * case-sensitive, and anything other than the four batch/single flags, including a missing one,
 * selects single-file mode. Each branch checks the argument count, turns the paths into absolute
 * ones against the current directory, then blocks on the async task. Unknown or missing operations
 * print the help text.
 */
namespace PWAAT_bin_to_json;

internal static class Program
{
	public static void Main(string[] args)
	{
		// Option parse
		string option = args.Length > 0 ? args[0] : string.Empty;
		// The operation sits in the second slot, so even help needs a mode first; "-h" given alone
		// leaves this empty and lands in the default branch, which also prints help.
		string function = args.Length > 1 ? args[1] : string.Empty;
		// Missing path slots become empty strings; the count checks below run before any of them
		// is used.
		string arg1 = args.Length > 2 ? args[2] : string.Empty;
		string arg2 = args.Length > 3 ? args[3] : string.Empty;
		string arg3 = args.Length > 4 ? args[4] : string.Empty;

		// Set batch mode or single file mode (single file mode required as default for safety, as the wrong arguments consisting of paths is extremely dangerous)
		var isSingleFile = option switch
		{
			"-s" => true,
			"--single" => true,
			"-b" => false,
			"--batch" => false,
			_ => true,
		};

		// Function work
		switch (function)
		{
			case "-e":
			case "--extract":
				// Four arguments means mode, operation and two paths; with fewer, help is printed
				// and nothing runs.
				if (args.Length < 4)
				{
					ArgumentHelper();
					break;
				}
				// Get absolute paths
				arg1 = Path.GetFullPath(arg1);
				arg2 = Path.GetFullPath(arg2);
				// Extract data
				if (isSingleFile)
				{
					// GetAwaiter().GetResult() blocks the synchronous Main until the task ends and
					// rethrows its first exception directly instead of wrapping it in an
					// AggregateException.
					Extractor.ExtractSingle(arg1, arg2).GetAwaiter().GetResult();
				}
				else
				{
					Extractor.ExtractBatch(arg1, arg2).GetAwaiter().GetResult();
				}
				break;

			case "-d":
			case "--decrypt":
				if (args.Length < 4)
				{
					ArgumentHelper();
					break;
				}
				// Get absolute paths
				arg1 = Path.GetFullPath(arg1);
				arg2 = Path.GetFullPath(arg2);
				// Decrypt data
				if (isSingleFile)
				{
					Extractor.DecryptSingle(arg1, arg2).GetAwaiter().GetResult();
				}
				else
				{
					Extractor.DecryptBatch(arg1, arg2).GetAwaiter().GetResult();
				}
				break;

			case "-i":
			case "--insert":
				if (args.Length < 4)
				{
					ArgumentHelper();
					break;
				}
				// Get absolute paths
				arg1 = Path.GetFullPath(arg1);
				arg2 = Path.GetFullPath(arg2);
				// Insert data with encryption
				if (isSingleFile)
				{
					// The third argument true encrypts the rebuilt buffer before writing; the
					// no-encryption branch below passes false and writes it raw.
					Inserter.InsertSingle(arg1, arg2, true).GetAwaiter().GetResult();
				}
				else
				{
					Inserter.InsertBatch(arg1, arg2, true).GetAwaiter().GetResult();
				}
				break;

			case "-ine":
			case "--insert-no-encryption":
				if (args.Length < 4)
				{
					ArgumentHelper();
					break;
				}
				// Get absolute paths
				arg1 = Path.GetFullPath(arg1);
				arg2 = Path.GetFullPath(arg2);
				// Insert data without encryption
				if (isSingleFile)
				{
					Inserter.InsertSingle(arg1, arg2, false).GetAwaiter().GetResult();
				}
				else
				{
					Inserter.InsertBatch(arg1, arg2, false).GetAwaiter().GetResult();
				}
				break;

			case "-m":
			case "--migrate":
				// Migration takes three paths, old JSON, new JSON and result, so five arguments
				// are needed.
				if (args.Length < 5)
				{
					ArgumentHelper();
					break;
				}
				// Get absolute paths
				arg1 = Path.GetFullPath(arg1);
				arg2 = Path.GetFullPath(arg2);
				// In batch mode these three are directories, and the output one is created if
				// absent.
				arg3 = Path.GetFullPath(arg3);
				// Migrate data
				if (isSingleFile)
				{
					Migrator.MigrateSingle(arg1, arg2, arg3).GetAwaiter().GetResult();
				}
				else
				{
					Migrator.MigrateBatch(arg1, arg2, arg3).GetAwaiter().GetResult();
				}
				break;

			case "-h":
			case "--help":
				ArgumentHelper();
				break;

			default:
				ArgumentHelper();
				break;
		}
	}

	/// <summary>
	/// Prints the mode, operation and example reference to the console and returns.
	/// </summary>
	private static void ArgumentHelper()
	{
		Console.WriteLine("PWAAT_bin_to_json | A tool to convert PWAAT binary files to json format.");

		// Notes
		Console.WriteLine("\nNotes: This program works with both .bat and .cho files, as they share the same binary structure.");

		// Usage
		Console.WriteLine("\nUsage: PWAAT_bin_to_json.exe <mode> <operation> <arguments>");

		// Modes
		Console.WriteLine("\nModes:");
		Console.WriteLine("  -s --single | Process a single file.");
		Console.WriteLine("  -b --batch | Process all files in a directory.");

		// Operations
		Console.WriteLine("\nOperations:");
		Console.WriteLine("  -e --extract <input> <output> | Extract text from a PWAAT binary file to json format. <input> is a binary file, <output> is a json file.");
		Console.WriteLine("  -d --decrypt <input> <output> | Decrypt a PWAAT binary file to raw format. Both <input> and <output> are binary files.");
		Console.WriteLine("  -i --insert <input> <output> | Insert text into a PWAAT binary file with encryption. <input> is a json file, <output> is a binary file.");
		Console.WriteLine("  -ine --insert-no-encryption <input> <output> | Insert data into a PWAAT binary file without encryption. <input> is a json file, <output> is a binary file.");
		Console.WriteLine("  -m --migrate <old> <new> <result> | Migrate the broken json file to the fixed format. <old>, <new>, and <result> are all json files.");

		// Examples
		Console.WriteLine("\nExamples:");
		Console.WriteLine("  PWAAT_bin_to_json.exe -s -e input.bin output.json");
		Console.WriteLine("  PWAAT_bin_to_json.exe -b -i path/to/input/directory path/to/output/directory");

		// Extra
		Console.WriteLine("\nExtra:");
		Console.WriteLine("  -h --help    | Display this help message.");
		Console.WriteLine("Press Enter to exit...");
	}
}
