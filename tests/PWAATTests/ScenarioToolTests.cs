/*
 * Builds small decrypted .mdt scenarios in memory, encrypts them and runs the scenario tool on
 * them, either through its command line with Run or through Extractor and Inserter directly. The
 * output files are then compared with the expected text or bytes. Scenario and Extracted describe
 * the same script, so extraction and insertion are each checked against the other, and
 * OperationTests reuses both.
 */
using PWAAT_bin_to_json;
using System.Reflection;
using ScenarioExtractor = PWAAT_scenario_extractor.Extractor;
using ScenarioInserter = PWAAT_scenario_extractor.Inserter;

namespace PWAATTests;

public class ScenarioToolTests : TestFiles
{
	/// <summary>
	/// The tool's assembly, handed to Run so each test calls the tool with command-line arguments.
	/// </summary>
	private static readonly Assembly ScenarioTool = typeof(ScenarioExtractor).Assembly;

	/// <summary>
	/// A decrypted .mdt: label offsets, then the script words. Labels 1 and 2 share block 2.
	/// </summary>
	internal static byte[] Mdt(uint[] labels, params ushort[] words)
	{
		// The header is the label count as a ushort and two zero bytes, then one uint per label;
		// the script words follow, so with three labels they start at byte 16. BitConverter writes
		// in the machine's byte order.
		var bytes = new List<byte>(BitConverter.GetBytes((ushort)labels.Length)) { 0, 0 };
		foreach (uint label in labels)
			bytes.AddRange(BitConverter.GetBytes(label));
		foreach (ushort word in words)
			bytes.AddRange(BitConverter.GetBytes(word));
		return bytes.ToArray();
	}

	/// <summary>
	/// Each character goes through TextUtils.ToFullWidthChars and is raised by 0x80 into one word,
	/// so "Hi" takes two words.
	/// </summary>
	private static ushort[] Text(string text) => TextUtils.ToFullWidthChars(text).Select(c => (ushort)(c + 0x80)).ToArray();

	/// <summary>
	/// Block 0: MessageInit, SetSpeakerId(512), a text, ReadKey, a 0x35 jump to ReadKey (word 5 of
	/// the block), a 0x35 to label 2 and a 0x36 goto label 1; block 1 (label 0): two instructions
	/// round a text; block 2 (labels 1 and 2): Exit.
	/// </summary>
	internal static byte[] Scenario(string text = "Hi", ushort jumpTarget = 5, uint shift = 0, uint[]? labels = null) => Mdt(
		labels ?? [44 + shift, 64 + shift, 64 + shift],
		[0x67, 0x0E, 512, .. Text(text), 0x02, 0x35, 0, jumpTarget, 0x35, 0x80, 2, 0x36, 1,
		 0x05, 3, 4, .. Text("Bye"), 0x09, 1, 2, 3,
		 0x0D]);

	/// <summary>
	/// This is the text Extract writes for Scenario(). Label offsets count bytes from the file
	/// start: block 0 has 14 words, so 16 + 28 = 44 starts block 1, and 44 + 20 = 64 starts block
	/// 2. The first MarkLabel78 arguments, 4, 8 and 12, match the header positions of labels 0, 1
	/// and 2.
	/// </summary>
	internal const string Extracted = """
		Block(0);
		MessageInit();
		SetSpeakerId(512);
		Text("Hi");
		ReadKey();
		MarkPos35(0, 5);
		Op_35(0, 5);
		Op_35(128, 2);
		Op_36(1);
		Block(1);
		PlayBGM(3, 4);
		MarkLabel78(4, 1, 0);
		Text("Bye");
		Op_09(1, 2, 3);
		Block(2);
		Exit();
		MarkLabel78(8, 2, 0);
		MarkLabel78(12, 2, 0);

		""";

	/// <summary>
	/// The tool writes CRLF line endings, so expected and hand-written text is converted to them.
	/// </summary>
	private static string Crlf(string text) => text.ReplaceLineEndings("\r\n");

	[Fact]
	public void ExtractSingle_WritesBlocksMessagesAndMarkers()
	{
		File.WriteAllBytes(PathOf("sc0.mdt"), Cryptography.Encrypt(Scenario()));

		// -s -e extracts one file, and the output gets a .txt extension, so sc0 becomes sc0.txt.
		Run(ScenarioTool, "-s", "-e", PathOf("sc0.mdt"), PathOf("sc0"));

		Assert.Equal(Crlf(Extracted), File.ReadAllText(PathOf("sc0.txt")));
	}

	[Fact]
	public void ExtractAndDecryptBatch_DoEveryMdtOfTheFolder()
	{
		string input = Folder("in");
		File.WriteAllBytes(PathOf("in", "a.mdt"), Cryptography.Encrypt(Scenario()));
		// This file is not an .mdt, so neither batch run below writes anything for it.
		File.WriteAllBytes(PathOf("in", "b.bin"), Cryptography.Encrypt(Scenario()));

		Run(ScenarioTool, "-b", "-e", input, PathOf("text"));
		Run(ScenarioTool, "-b", "-d", input, PathOf("plain"));

		Assert.Equal(["a.txt"], Directory.GetFiles(PathOf("text")).Select(Path.GetFileName));
		Assert.Equal(["a.mdt"], Directory.GetFiles(PathOf("plain")).Select(Path.GetFileName));
		Assert.Equal(Scenario(), File.ReadAllBytes(PathOf("plain", "a.mdt")));
	}

	[Fact]
	public void DecryptSingle_WritesTheDecryptedMdt()
	{
		File.WriteAllBytes(PathOf("a.mdt"), Cryptography.Encrypt(Scenario()));

		Run(ScenarioTool, "-s", "-d", PathOf("a.mdt"), PathOf("plain.mdt"));

		Assert.Equal(Scenario(), File.ReadAllBytes(PathOf("plain.mdt")));
	}

	[Fact]
	public void InsertOfTheUnchangedText_GivesBackTheSameBytes()
	{
		File.WriteAllText(PathOf("sc.txt"), Crlf(Extracted));

		Run(ScenarioTool, "-s", "-i", PathOf("sc.txt"), PathOf("sc.mdt"));

		// Inserting the unchanged extracted text rebuilds the original bytes, so extraction and
		// insertion round-trip.
		Assert.Equal(Scenario(), Cryptography.Decrypt(File.ReadAllBytes(PathOf("sc.mdt"))));
	}

	[Fact]
	public void InsertOfALengthenedText_MovesTheHeaderOffsetsAndTheJumpTarget()
	{
		string input = Folder("text");
		// "Hello" is three words longer than "Hi", which moves everything after it by 6 bytes.
		File.WriteAllText(PathOf("text", "sc.txt"), Crlf(Extracted.Replace("\"Hi\"", "\"Hello\"")));

		// -ine inserts without encrypting, so the output is compared as plain bytes and is
		// encrypted by hand before it is extracted again.
		Run(ScenarioTool, "-b", "-ine", input, PathOf("out"));
		byte[] inserted = File.ReadAllBytes(PathOf("out", "sc.mdt"));
		File.WriteAllBytes(PathOf("again.mdt"), Cryptography.Encrypt(inserted));
		Run(ScenarioTool, "-s", "-e", PathOf("again.mdt"), PathOf("again.txt"));

		// Labels 44 and 64 become 50 and 70, and the jump to ReadKey moves from word 5 to word 8
		// of block 0, since H, e, l, l, o now fill words 3 to 7.
		Assert.Equal(Scenario("Hello", jumpTarget: 8, shift: 6), inserted);
		string again = File.ReadAllText(PathOf("again.txt"));
		Assert.Contains("Text(\"Hello\");\r\nReadKey();\r\nMarkPos35(0, 8);\r\nOp_35(0, 8);", again);
	}

	[Fact]
	public async Task Extract_StopsWhenALabelOrAJumpPointsAtNoMessage()
	{
		// 66 is the end of the 66-byte file, past block 2's single Exit word, so label 2 points at
		// no instruction.
		File.WriteAllBytes(PathOf("label.mdt"), Cryptography.Encrypt(Scenario(labels: [44, 64, 66])));
		// Word 2 of block 0 is the argument 512 of SetSpeakerId, not the start of an instruction.
		File.WriteAllBytes(PathOf("jump.mdt"), Cryptography.Encrypt(Scenario(jumpTarget: 2)));

		var label = await Assert.ThrowsAsync<Exception>(() => ScenarioExtractor.ExtractSingle(PathOf("label.mdt"), PathOf("label.txt")));
		var jump = await Assert.ThrowsAsync<Exception>(() => ScenarioExtractor.ExtractSingle(PathOf("jump.mdt"), PathOf("jump.txt")));

		Assert.StartsWith("Cannot set label!", label.Message);
		Assert.Equal("Cannot find idx message!", jump.Message);
	}

	[Fact]
	public async Task Insert_StopsAtAnUnknownLineNamingTheFileAndLine()
	{
		File.WriteAllText(PathOf("bad.txt"), "Block(0);\r\n\r\nTalk(1);\r\n");

		var error = await Assert.ThrowsAsync<Exception>(() => ScenarioInserter.InsertSingle(PathOf("bad.txt"), PathOf("bad.mdt")));

		Assert.Contains("bad.txt", error.Message);
		Assert.Contains("line 3", error.Message);
		// The failure leaves no output file behind.
		Assert.False(File.Exists(PathOf("bad.mdt")));
	}
}
