/*
 * Rebuilds .mdt data from extracted text. Text lines become full-width characters plus 0x80 per
 * word, and instruction lines become their code followed by their parameters. Marker lines bind
 * labels and jump targets to the start of the message before them. Jump targets are resolved as
 * each block ends, then the label header is written before the words and the result is encrypted
 * unless asked not to.
 */
using System.Buffers.Binary;
using System.Text.RegularExpressions;
using static PWAAT_scenario_extractor.MdtUtils;

namespace PWAAT_scenario_extractor
{
    /// <summary>
    /// Rebuilds .mdt scenarios from extracted text; the marker lines give the new header offsets
    /// and the new targets of the 0x35 jumps inside a block.
    /// </summary>
    public static class Inserter
    {
        /// <summary>
        /// The name runs to the first '(' and the arguments to the final ');', so Text("a);b");
        /// keeps a);b as its text.
        /// </summary>
        private static readonly Regex LinePattern = new(@"^(\w+)\((.*)\);$");

        public static Task InsertBatch(string inputDirectory, string outputDirectory, bool encrypt = true)
        {
            return Extractor.RunBatch(inputDirectory, outputDirectory, "*.txt", ".mdt", (inputPath, outputPath) => InsertInternal(inputPath, outputPath, encrypt));
        }

        public static async Task InsertSingle(string inputPath, string outputPath, bool encrypt = true)
        {
            if (!FileUtils.ValidateInput(inputPath, ".txt"))
                return;

            FileUtils.CheckAndChangeOutputExtension(ref outputPath, ".mdt");
            await InsertInternal(inputPath, outputPath, encrypt);
        }

        private static async Task InsertInternal(string inputPath, string outputPath, bool encrypt)
        {
            Console.WriteLine($"Inserting text from {inputPath} to {outputPath}");
            string[] lines = await File.ReadAllLinesAsync(inputPath);

            var script = new List<ushort>();
            // Header offset of a label -> word position of its message in the script data.
            var labels = new SortedDictionary<int, int>();
            // The 0x35 jumps of the current block, and their (flags, target) -> new target.
            var jumps = new List<int>();
            var jumpTargets = new Dictionary<(int, int), int>();
            int blockStart = 0;
            // Start of the latest Text or instruction, so each marker line binds to the message
            // written before it.
            int lastMessage = 0;

            void EndBlock()
            {
                // Runs at each Block line and at the end, so a MarkPos35 may come after its jump.
                // Each jump's first two parameter words form the key; a matched pair gets its
                // second word replaced, and an unmatched one is left as is. This relies on every
                // 0x35 instruction having at least two parameters.
                foreach (int jump in jumps)
                {
                    if (jumpTargets.TryGetValue((script[jump + 1], script[jump + 2]), out int target))
                        script[jump + 2] = (ushort)target;
                }
                // Targets are block-relative, so a pair from one block must not rewrite jumps in
                // the next.
                jumps.Clear();
                jumpTargets.Clear();
            }

            for (int i = 0; i < lines.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(lines[i]))
                    continue;

                Match match = LinePattern.Match(lines[i]);
                string name = match.Groups[1].Value;
                string arguments = match.Groups[2].Value;
                // Text("AB") becomes words 0xFFA1 0xFFA2; a Text line without both quotes falls
                // through and is checked like any other line.
                if (match.Success && name == "Text" && arguments.Length >= 2 && arguments[0] == '"' && arguments[^1] == '"')
                {
                    lastMessage = script.Count;
                    script.AddRange(TextUtils.ToFullWidthChars(arguments[1..^1]).Select(c => (ushort)(c + 0x80)));
                    continue;
                }

                Opcode? opcode = Opcode.Opcodes.FirstOrDefault(o => o.Name == name);
                // An unknown name gets -1, which no parameter count matches, so the line is
                // rejected below.
                int expectedCount = name switch
                {
                    "Block" => 1,
                    "MarkLabel36" or "MarkLabel78" => 3,
                    "MarkPos35" => 2,
                    _ => opcode?.ParamCount ?? -1
                };
                int[]? parameters = ParseParameters(arguments);
                if (!match.Success || parameters is null || parameters.Length != expectedCount)
                    throw new Exception($"Cannot insert {inputPath}: line {i + 1} is not a scenario line: {lines[i]}");

                switch (name)
                {
                    case "Block":
                        EndBlock();
                        blockStart = script.Count;
                        break;
                    case "MarkLabel36":
                    case "MarkLabel78":
                        // The first parameter is the header byte offset; a repeated offset stays
                        // bound to the last message marked with it.
                        labels[parameters[0]] = lastMessage;
                        break;
                    case "MarkPos35":
                        jumpTargets[(parameters[0], parameters[1])] = lastMessage - blockStart;
                        break;
                    default:
                        lastMessage = script.Count;
                        if (opcode!.Code == 0x35)
                            jumps.Add(script.Count);
                        script.Add(opcode.Code);
                        // Each parameter is cut to 16 bits, so 65537 is stored as 1 and -1 as
                        // 0xFFFF.
                        script.AddRange(parameters.Select(p => (ushort)p));
                        break;
                }
            }
            EndBlock();

            // Entry n of the header sits at byte (n + 1) * 4, which is the label's header offset.
            int scriptStart = 4 + 4 * labels.Count;
            // With 2 labels and 10 words the file is 12 + 20 = 32 bytes; bytes 2 and 3 stay zero.
            byte[] data = new byte[scriptStart + script.Count * 2];
            BinaryPrimitives.WriteUInt16LittleEndian(data, (ushort)labels.Count);
            foreach ((int offsetHeader, int position) in labels)
            {
                // Each offset goes to the header byte named by its marker; with a 12-byte header,
                // a label at word 5 gets 12 + 5 * 2 = 22.
                BinaryPrimitives.WriteUInt32LittleEndian(data.AsSpan(offsetHeader), (uint)(scriptStart + position * 2));
            }
            for (int w = 0; w < script.Count; w++)
            {
                BinaryPrimitives.WriteUInt16LittleEndian(data.AsSpan(scriptStart + w * 2), script[w]);
            }

            await File.WriteAllBytesAsync(outputPath, encrypt ? Cryptography.Encrypt(data) : data);
            Console.WriteLine($"{outputPath} has been successfully inserted.");
        }

        private static int[]? ParseParameters(string arguments)
        {
            if (string.IsNullOrWhiteSpace(arguments))
                return [];

            var parameters = new List<int>();
            foreach (string argument in arguments.Split(','))
            {
                if (!int.TryParse(argument, out int value))
                    return null;
                parameters.Add(value);
            }
            return parameters.ToArray();
        }
    }
}
