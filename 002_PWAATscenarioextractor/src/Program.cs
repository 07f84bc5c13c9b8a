/*
 * Parses the command line as mode, operation, then up to three paths, and dispatches to the
 * extractor, inserter, simplifier or desimplifier in single-file or directory form. The mode only
 * chooses between the Single and Batch variant of the chosen operation, and each operation handler
 * makes its paths absolute before the call. The handler's returned Task is stored and waited on at
 * the end, so the process stays alive until the asynchronous work finishes. Too few arguments,
 * help or an unknown operation print usage instead.
 */
using PWAAT_scenario_extractor.Simplifier;

namespace PWAAT_scenario_extractor {
    internal class Program {
        static void Main(string[] args) {
            // Arguments are read by position: args[0] is the mode, args[1] the operation and
            // args[2] to args[4] the paths, so "-s" means single in position 0 but simplify in
            // position 1.
            string mode = ArgUtils.GetArgString(args, 0);

            string operation = ArgUtils.GetArgString(args, 1);

            string input_path = ArgUtils.GetArgString(args, 2);
            string output_path = ArgUtils.GetArgString(args, 3);
            string full_reference_path = ArgUtils.GetArgString(args, 4);

            bool Single_Mode;
            // Any mode other than the batch flags, including an unrecognized one, falls back to
            // single-file processing, so "-x -e a.mdt b.txt" still extracts one file.
            switch (mode)
            {
                case "-s":
                case "--single":
                    Single_Mode = true;
                    break;
                case "-b":
                case "--batch":
                    Single_Mode = false;
                    break;
                default:
                    Single_Mode = true;
                    break;
            }

            // Starts as an already completed task so the final Wait returns at once on the help
            // and unknown-operation paths, which start no work.
            Task last_task = Task.CompletedTask;

            switch (operation)
            {
                case "-e":
                case "--extract":
                    // Four arguments are the minimum here: mode, operation, input and output; with
                    // fewer the usage text is printed and nothing runs.
                    if (args.Length < 4)
                    {
                        ArgumentHelper();
                        return;
                    }
                    // Resolved against the current working directory, so relative paths given on
                    // the command line keep pointing at the same files inside the called code.
                    input_path = Path.GetFullPath(input_path);
                    output_path = Path.GetFullPath(output_path);

                    if (Single_Mode)
                        last_task = Extractor.ExtractSingle(input_path, output_path);
                    else
                        last_task = Extractor.ExtractBatch(input_path, output_path);

                    break;
                case "-d":
                case "--decrypt":
                    if (args.Length < 4)
                    {
                        ArgumentHelper();
                        return;
                    }
                    input_path = Path.GetFullPath(input_path);
                    output_path = Path.GetFullPath(output_path);

                    if (Single_Mode)
                        last_task = Extractor.DecryptSingle(input_path, output_path);
                    else
                        last_task = Extractor.DecryptBatch(input_path, output_path);
                    
                    
                    break;
                case "-i":
                case "--insert":
                    if (args.Length < 4)
                    {
                        ArgumentHelper();
                        return;
                    }
                    input_path = Path.GetFullPath(input_path);
                    output_path = Path.GetFullPath(output_path);

                    // Passing true selects encryption of the written .mdt; the -ine case below
                    // calls the same methods with false.
                    if (Single_Mode)
                        last_task = Inserter.InsertSingle(input_path, output_path, true);
                    else
                        last_task = Inserter.InsertBatch(input_path, output_path, true);

                    break;
                case "-ine":
                case "--insert-no-encryption":
                    if (args.Length < 4)
                    {
                        ArgumentHelper();
                        return;
                    }
                    input_path = Path.GetFullPath(input_path);
                    output_path = Path.GetFullPath(output_path);

                    if (Single_Mode)
                        last_task = Inserter.InsertSingle(input_path, output_path, false);
                    else
                        last_task = Inserter.InsertBatch(input_path, output_path, false);

                    break;
                case "-s":
                case "--simplify":
                    if (args.Length < 4)
                    {
                        ArgumentHelper();
                        return;
                    }
                    input_path = Path.GetFullPath(input_path);
                    output_path = Path.GetFullPath(output_path);

                    // The speaker-id path is optional: an empty argument becomes null instead of
                    // going to Path.GetFullPath, which rejects an empty string.
                    full_reference_path = full_reference_path == string.Empty ? null : Path.GetFullPath(full_reference_path);

                    if (Single_Mode)
                        last_task = Simplifier.Simplifier.SimplifySingle(input_path, output_path, full_reference_path);
                    else
                        last_task = Simplifier.Simplifier.SimplifyBatch(input_path, output_path, full_reference_path);
                    
                    break;
                case "-ds":
                case "--desimplify":
                    // Desimplify takes three paths, so a fifth argument is required.
                    if (args.Length < 5)
                    {
                        ArgumentHelper();
                        return;
                    }

                    // The paths arrive in the order original, simplified input, output, so
                    // input_path holds the original, output_path the simplified file and
                    // full_reference_path the destination, matching the parameter order of the
                    // Desimplifier methods.
                    input_path = Path.GetFullPath(input_path);
                    output_path = Path.GetFullPath(output_path);
                    full_reference_path = Path.GetFullPath(full_reference_path);

                    if (Single_Mode)
                        last_task = Desimplifier.DesimplifySingle(input_path, output_path, full_reference_path);
                    else
                        last_task = Desimplifier.DesimplifyBatch(input_path, output_path, full_reference_path);
                    
                    break;
                case "-h":
                case "--help":
                    ArgumentHelper();
                    break;
                default:
                    ArgumentHelper();
                    break;
            }

            // Blocks Main until the chosen operation completes; an exception thrown inside it
            // surfaces here wrapped in an AggregateException.
            last_task.Wait();
        }

        /// <summary>
        /// Prints the usage text listing modes, operations and their argument order; reached
        /// through help, an unknown operation or too few arguments.
        /// </summary>
        private static void ArgumentHelper()
        {
            Console.WriteLine("PWAAT_scenario_extractor - A tool for extracting and manipulating PWAAT scenario files.");
            Console.WriteLine("\nUsage: PWAAT_scenario_extractor.exe <mode> <operation> <arguments>");
            Console.WriteLine("\nModes:");
            Console.WriteLine("  -s --single \t Process a single file.");
            Console.WriteLine("  -b --batch \t Process all files in a directory.");
            Console.WriteLine("\nOperations:");
            Console.WriteLine("  -e --extract <input> <output> \t Extract text from a PWAAT scenario file to text format. <input> is a .mdt file, <output> is a .txt file.");
            Console.WriteLine("  -d --decrypt <input> <output> \t Decrypt a PWAAT scenario file to raw format. Both <input> and <output> are .mdt files.");
            Console.WriteLine("  -i --insert <input> <output> \t Insert text into a PWAAT scenario file with encryption. <input> is a .txt file, <output> is a .mdt file.");
            Console.WriteLine("  -ine --insert-no-encryption <input> <output> \t Insert data into a PWAAT scenario file without encryption. <input> is a .txt file, <output> is a .mdt file.");
            Console.WriteLine("  -s --simplify <input> <output> <speaker-id>(optional) \t Simplify and clean up irrelevant commands for ease of translation. <input> is an extracted .txt file, <output> is a simplified .txt file and .meta file, <speaker-id> is a .json file containing the speaker id definition.");
            Console.WriteLine("  -ds --desimplify <original> <input> <output> \t Revert simplified .txt files back to their original format. <original> is the original .txt file before simplification, <input> is a simplified .txt file and .meta file, <output> is a desimplified .txt file.");
            Console.WriteLine("\nExamples:");
            Console.WriteLine("  PWAAT_scenario_extractor.exe -s -e input.mdt output.txt");
            Console.WriteLine("  PWAAT_scenario_extractor.exe -b -i path/to/input/directory path/to/output/directory");
            Console.WriteLine("\nExtra:");
            Console.WriteLine("  -h --help \t Display this help message.");
            Console.WriteLine("Press Enter to exit...");
        }
        
    }
}
