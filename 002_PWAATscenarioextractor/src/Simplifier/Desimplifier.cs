/*
 * Rebuilds a full extracted script from a simplified one by writing edited dialogue back into the
 * original lines it came from. The .meta file beside a simplified .txt lists one 1-based line
 * number per text entry, and the i-th number receives the i-th entry read from the simplified
 * file. The single and batch entry points check their inputs and hand each trio of files to
 * DesimplifyInternal, which reads the version header, selects the text lines for that version and
 * overwrites those original lines.
 */
using static PWAAT_scenario_extractor.Simplifier.SimplifierUtils;
using static PWAAT_scenario_extractor.Simplifier.SimplifierInfo;

namespace PWAAT_scenario_extractor.Simplifier
{
    public static class Desimplifier
    {
        public static async Task DesimplifyBatch(string originalDirectory, string inputDirectory, string outputDirectory)
        {
            if(!FileUtils.ValidateDirectory(originalDirectory))
                return;
            if(!FileUtils.ValidateDirectory(inputDirectory))
                return;
            if(!FileUtils.ValidateDirectory(outputDirectory))
                return;
            
            // Only .txt files are listed, so the .meta files beside them are not taken as inputs.
            // Each file is paired with the original of the same name and processed one after
            // another; one without its original or its .meta is skipped.
            string[] inputFiles = Directory.GetFiles(inputDirectory, "*.txt");

            foreach (var inputFile in inputFiles)
            {
                string? fileName = Path.GetFileName(inputFile);
                string originalFile = Path.Combine(originalDirectory, fileName);

                if(!File.Exists(originalFile))
                {
                    Console.WriteLine($"Original file for {fileName} not found. Skipping.");
                    continue;
                }

                if(!File.Exists(Path.ChangeExtension(inputFile, ".meta")))
                {
                    Console.WriteLine($"Metadata file for {fileName} not found. Skipping.");
                    continue;
                }

                string outputPath = Path.Combine(outputDirectory, fileName);
                FileUtils.CheckAndChangeOutputExtension(ref outputPath, ".txt");

                await DesimplifyInternal(originalFile, inputFile, outputPath);
            }
        }

        public static async Task DesimplifySingle(string originalPath, string inputPath, string outputPath)
        {
            if(!FileUtils.ValidateInput(originalPath, ".txt"))
                return;
            if(!FileUtils.ValidateInput(inputPath, ".txt"))
                return;

            if(!File.Exists(Path.ChangeExtension(inputPath, ".meta")))
            {
                Console.WriteLine("Metadata file not found. Aborting desimplification.");
                return;
            }

            FileUtils.CheckAndChangeOutputExtension(ref outputPath, ".txt");

            await DesimplifyInternal(originalPath, inputPath, outputPath);
        }

        private static async Task DesimplifyInternal(string originalPath, string inputPath, string outputPath)
        {
            string[] input = await File.ReadAllLinesAsync(inputPath);

            // The version must be known before any text is read, because it decides which
            // simplified lines ReadInput counts as text.
            if(!TryGetVersion(input, out string version))
            {
                throw new Exception("Version not found in the simplified text file.");
            }

            string[] original = await File.ReadAllLinesAsync(originalPath);

            string[] metaFile = await File.ReadAllLinesAsync(Path.ChangeExtension(inputPath, ".meta"));

            List<string> inputText = ReadInput(input, version);
            List<uint> metadata = ReadMeta(metaFile);

            int i = 0;
            // Entries pair by position: meta value 12 with first text "Hello" makes original[11]
            // read Text(Hello);, so both lists must be in the same order.
            foreach (var item in metadata)
            {
                int target = (int)item;

                original[target-1] = "Text(" + inputText[i] + ");";

                i++;
            }

            // Original lines not named in the metadata are written through unchanged, so the
            // output has as many lines as the original.
            await File.WriteAllLinesAsync(outputPath, original);

            Console.WriteLine("Desimplification complete. Output saved to " + outputPath);
        }

        private static List<uint> ReadMeta(string[] textList)
        {
            List<uint> metadata = [];

            // Each line must be a plain unsigned number; Convert.ToUInt32 throws FormatException
            // otherwise.
            metadata.AddRange(textList.Select(line => Convert.ToUInt32(line)));

            return metadata;
        }

        private static List<string> ReadInput(string[] textList, string version)
        {
            List<string> inputText = [];

            string[] versionsWithNoChanges = [
                VersionInfo,
                "1.1.1",
                "1.2.0",
                "1.3.0"
            ];

            // For these versions dialogue lines start with '#': the line "#Hello" yields "Hello",
            // keeping only the text between the first and any second '#'.
            if(versionsWithNoChanges.Any(x => x.Equals(version)))
            {
                foreach (var item in textList.Where((x) => x.StartsWith('#')))
                {
                    string cleanLine = item.Split('#')[1];
                    inputText.Add(cleanLine);
                }

                return inputText;
            }

            // Older formats: 1.1.0 keeps whole lines that start with a quote, quote included,
            // 1.0.0 treats every line as text, and an unrecognized version yields an empty list.
            switch (version)
            {
                case "1.1.0":
                    inputText.AddRange(textList.Where((x) => x.StartsWith('"')));
                    break;
                case "1.0.0":
                    inputText.AddRange(textList);
                    break;
                default:
                    break;
            }

            return inputText;
        }

        /// <summary>
        /// Uses the first line beginning with '{': "{AAT_TE version: 1.4.0}" gives 1.4.0; returns
        /// false only when no line begins with '{'.
        /// </summary>
        private static bool TryGetVersion(string[] textList, out string version)
        {
            version = "Version not found";
            foreach (var line in textList.Where((x) => x.StartsWith('{')))
            {
                version = line.Split(["{AAT_TE version: "], StringSplitOptions.None)[1];
                version = version.Split('}')[0];

                return true;
            }

            return false;
        }
    }
}
