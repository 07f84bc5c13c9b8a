/*
 * Decrypts .mdt scenarios and either writes the decrypted bytes out or turns them into text lines.
 * Extraction reads the label header and cuts the script into blocks at the script start and at
 * each distinct label offset. It decodes each block into messages keyed by word position and hands
 * that dictionary, with the label list, to Code35_Dump and Code36_78_Dump. It then prints a
 * Block(n); line followed by the messages in position order. RunBatch drives every batch entry
 * point here, and the inserter and simplifier reuse it.
 */
using System.Buffers.Binary;
using System.Text;
using static PWAAT_scenario_extractor.MdtUtils;

namespace PWAAT_scenario_extractor
{
    /// <summary>
    /// Turns .mdt scenarios into text (one message a line, with the label and jump markers that
    /// let the inserter rebuild every offset), or into their decrypted bytes.
    /// </summary>
    public static class Extractor
    {
        public static Task ExtractBatch(string inputDirectory, string outputDirectory)
        {
            // Each scenario in the folder gives a .txt of the same base name, e.g. a01.mdt becomes
            // a01.txt.
            return RunBatch(inputDirectory, outputDirectory, "*.mdt", ".txt", ExtractInternal);
        }

        public static async Task ExtractSingle(string inputPath, string outputPath)
        {
            if (!FileUtils.ValidateInput(inputPath, ".mdt"))
                return;

            // outputPath is passed by ref, so the path written below is whatever this call leaves
            // with the .txt extension.
            FileUtils.CheckAndChangeOutputExtension(ref outputPath, ".txt");
            await ExtractInternal(inputPath, outputPath);
        }

        public static Task DecryptBatch(string inputDirectory, string outputDirectory)
        {
            return RunBatch(inputDirectory, outputDirectory, "*.mdt", ".mdt", DecryptInternal);
        }

        public static async Task DecryptSingle(string inputPath, string outputPath)
        {
            if (!FileUtils.ValidateInput(inputPath, ".mdt"))
                return;

            FileUtils.CheckAndChangeOutputExtension(ref outputPath, ".mdt");
            await DecryptInternal(inputPath, outputPath);
        }

        /// <summary>
        /// Runs the operation on every file of the input directory that matches the pattern; each
        /// output keeps the input's name with the given extension.
        /// </summary>
        internal static async Task RunBatch(string inputDirectory, string outputDirectory, string searchPattern, string outputExtension, Func<string, string, Task> operation)
        {
            if (!FileUtils.ValidateDirectory(inputDirectory))
                return;

            if (string.IsNullOrEmpty(outputDirectory))
            {
                Console.WriteLine("No output directory specified. Aborting batch operation.");
                return;
            }

            Directory.CreateDirectory(outputDirectory);

            // Only the top folder is searched, and files run one after another, each awaited
            // before the next starts.
            foreach (string inputFile in Directory.GetFiles(inputDirectory, searchPattern, SearchOption.TopDirectoryOnly))
            {
                string outputPath = Path.Combine(outputDirectory, Path.GetFileNameWithoutExtension(inputFile) + outputExtension);
                await operation(inputFile, outputPath);
            }
        }

        private static async Task DecryptInternal(string inputPath, string outputPath)
        {
            Console.WriteLine($"Decrypting {inputPath} to {outputPath}");
            byte[] decryptedData = Cryptography.Decrypt(await File.ReadAllBytesAsync(inputPath));
            await File.WriteAllBytesAsync(outputPath, decryptedData);
            Console.WriteLine($"{outputPath} has been successfully decrypted.");
        }

        private static async Task ExtractInternal(string inputPath, string outputPath)
        {
            Console.WriteLine($"Extracting text from {inputPath} to {outputPath}");
            byte[] data = Cryptography.Decrypt(await File.ReadAllBytesAsync(inputPath));

            // Header: label count, a zero word, then one absolute byte offset per label.
            int labelCount = BinaryPrimitives.ReadUInt16LittleEndian(data);
            // With 2 labels the header is 4 + 4 * 2 = 12 bytes, so the script begins at byte 12
            // and label n's offset is read from byte 4 + 4 * n.
            long scriptStart = 4 + 4 * labelCount;
            long[] labelStarts = new long[labelCount];
            for (int n = 0; n < labelCount; n++)
            {
                labelStarts[n] = BinaryPrimitives.ReadUInt32LittleEndian(data.AsSpan(4 + 4 * n));
            }

            // The script start and every distinct label offset each begin a block, so every label
            // points at message 0 of its own block.
            List<long> blockStarts = labelStarts.Append(scriptStart).Distinct().Order().ToList();
            // BlockMessageId is the index of the label's block in blockStarts, so labels sharing
            // an offset share a block. OffsetHeader (n + 1) * 4 is the byte the offset was read
            // from: label 0 gives 4, label 1 gives 8.
            List<LabelOffset> labelOffsets = labelStarts.Select((start, n) => new LabelOffset
            {
                BlockMessageId = (ushort)blockStarts.IndexOf(start),
                MessageOffset = 0,
                OffsetHeader = (uint)((n + 1) * 4)
            }).ToList();

            var text = new StringBuilder();
            for (int block = 0; block < blockStarts.Count; block++)
            {
                // The last block runs to the end of the decrypted data.
                long blockEnd = block + 1 < blockStarts.Count ? blockStarts[block + 1] : data.Length;
                Dictionary<long, MessageDetail> messages = DecodeBlock(data, blockStarts[block], blockEnd);
                // Both calls receive the dictionary by ref before printing, so the lines written
                // are its state after them.
                Code35_Dump(ref messages, labelOffsets);
                Code36_78_Dump(ref messages, labelOffsets, block);

                text.Append($"Block({block});\r\n");
                // Dictionary order is not sorted, so ordering by key keeps the lines in script
                // order.
                foreach (KeyValuePair<long, MessageDetail> message in messages.OrderBy(m => m.Key))
                {
                    text.Append(message.Value.Text).Append("\r\n");
                }
            }

            await File.WriteAllTextAsync(outputPath, text.ToString());
            Console.WriteLine($"{outputPath} has been successfully extracted.");
        }

        /// <summary>
        /// Decodes the bytes [start, end) into messages keyed by their start in u16 words from the
        /// block's start: an instruction with its parameters, or a run of text characters.
        /// </summary>
        private static Dictionary<long, MessageDetail> DecodeBlock(byte[] data, long start, long end)
        {
            // Positions count u16 words from the block start, so word p sits at byte start + 2 *
            // p.
            ushort Word(long position) => BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan((int)(start + position * 2)));

            var messages = new Dictionary<long, MessageDetail>();
            // An odd trailing byte is not decoded.
            long wordCount = Math.Max(0, (end - start) / 2);
            long position = 0;
            while (position < wordCount)
            {
                long key = position;
                ushort code = Word(position);
                // Words below 0x80 are instructions whose table entry gives the parameter count;
                // e.g. a two-parameter instruction at key 0 takes words 0 to 2, and the next
                // message starts at key 3.
                if (code < 0x80)
                {
                    Opcode opcode = Opcode.Opcodes[code];
                    int[] parameters = new int[opcode.ParamCount];
                    for (int p = 0; p < parameters.Length; p++)
                    {
                        parameters[p] = Word(position + 1 + p);
                    }
                    position += 1 + parameters.Length;
                    messages[key] = new MessageDetail { Code = code, Params = parameters, Text = $"{opcode.Name}({string.Join(", ", parameters)});" };
                }
                else
                {
                    var run = new StringBuilder();
                    // A text run lasts until the next word below 0x80 or the block end. Each word
                    // minus 0x80 is one character, so 0xFFA1 gives U+FF21, which is printed after
                    // half-width mapping as A.
                    for (; position < wordCount && Word(position) >= 0x80; position++)
                    {
                        run.Append((char)(Word(position) - 0x80));
                    }
                    messages[key] = new MessageDetail { Code = code, Params = [], Text = $"Text(\"{TextUtils.ToHalfWidthChars(run.ToString())}\");" };
                }
            }
            return messages;
        }
    }
}
