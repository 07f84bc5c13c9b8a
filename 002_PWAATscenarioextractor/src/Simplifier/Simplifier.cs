/*
 * Reduces an extracted script to what a translator works on. Output starts with a version line,
 * then each Text line as '#' plus its quoted text, and SetSpeakerId lines replaced by the
 * speaker's name when the id is known. The enabled optional commands are copied, and all other
 * lines are dropped. The .meta lines pair in order with the '#' lines.
 */
using Newtonsoft.Json;
using static PWAAT_scenario_extractor.Simplifier.SimplifierInfo;

namespace PWAAT_scenario_extractor.Simplifier
{
    /// <summary>
    /// Keeps only what a translator needs from an extracted script: the text as '#' lines, the
    /// speakers by name and the commands chosen in <see cref="SimplifierOption"/>. The .meta file
    /// beside the output holds the original line number of each '#' line for the Desimplifier.
    /// </summary>
    public static class Simplifier
    {
        public static Task SimplifyBatch(string inputDirectory, string outputDirectory, string? speakerIdPath)
        {
            // Outputs keep their .txt name in the output folder, each with its .meta beside it.
            return Extractor.RunBatch(inputDirectory, outputDirectory, "*.txt", ".txt", (inputPath, outputPath) => SimplifyInternal(inputPath, outputPath, speakerIdPath));
        }

        public static async Task SimplifySingle(string inputPath, string outputPath, string? speakerIdPath)
        {
            if (!FileUtils.ValidateInput(inputPath, ".txt"))
                return;

            FileUtils.CheckAndChangeOutputExtension(ref outputPath, ".txt");
            await SimplifyInternal(inputPath, outputPath, speakerIdPath);
        }

        private static async Task SimplifyInternal(string inputPath, string outputPath, string? speakerIdPath)
        {
            // A fresh SimplifierOption with its default flags picks which commands are copied.
            var option = new SimplifierOption();
            Dictionary<int, string> speakers = await ReadSpeakers(speakerIdPath);
            string[] input = await File.ReadAllLinesAsync(inputPath);

            // VersionInfo comes from SimplifierInfo through the static using.
            List<string> output = ["{AAT_TE version: " + VersionInfo + "}"];
            List<string> metadata = [];
            for (int i = 0; i < input.Length; i++)
            {
                string line = input[i];
                if (line.StartsWith("Text(") && line.EndsWith(");"))
                {
                    // The quotes stay: Text("Hi"); becomes #"Hi".
                    output.Add("#" + line["Text(".Length..^2]);
                    // Input line numbers are 1-based.
                    metadata.Add((i + 1).ToString());
                }
                else if (line.StartsWith("SetSpeakerId(") && line.EndsWith(");"))
                {
                    bool known = int.TryParse(line["SetSpeakerId(".Length..^2], out int id) && speakers.ContainsKey(id);
                    // An unparsable or unknown id keeps the original line.
                    output.Add(known ? speakers[id] : line);
                }
                else if ((option.IncludeWait && line.StartsWith("Wait("))
                         || (option.IncludeNewLine && line.StartsWith("NewLine("))
                         || (option.IncludeSetTextColor && line.StartsWith("SetTextColor("))
                         || (option.IncludeNewTextBox && line.StartsWith("ReadKey(")))
                {
                    // ReadKey lines are kept under the IncludeNewTextBox flag.
                    output.Add(line);
                }
            }

            await File.WriteAllLinesAsync(outputPath, output);
            // out.txt gets out.meta beside it, with one line number per '#' line.
            await File.WriteAllLinesAsync(Path.ChangeExtension(outputPath, ".meta"), metadata);
            Console.WriteLine($"{outputPath} has been successfully simplified.");
        }

        private static async Task<Dictionary<int, string>> ReadSpeakers(string? speakerIdPath)
        {
            // Without a speaker file no names are known, so every SetSpeakerId line is kept as
            // written.
            if (speakerIdPath is null || !File.Exists(speakerIdPath))
                return [];

            var data = JsonConvert.DeserializeObject<SpeakerIdData>(await File.ReadAllTextAsync(speakerIdPath));
            // A later definition of the same id wins.
            return data?.Speakers.GroupBy(s => s.Id).ToDictionary(g => g.Key, g => g.Last().Name) ?? [];
        }
    }
}
