/*
 * Runs the bin tool's assembly with command-line flags against files in the test folder and checks
 * what it writes. The tests cover extraction of encrypted .bin and .cho tables to JSON, insertion
 * back into encrypted or plain tables, decryption, migration of old JSON, and the usage and error
 * messages. Input tables are built with Table and encrypted with Cryptography.Encrypt, so round
 * trips are compared byte for byte against Plain. Messages are checked in the string that Run
 * returns.
 */
using Newtonsoft.Json;
using PWAAT_bin_to_json;
using System.Reflection;

namespace PWAATTests;

public class BinToolTests : TestFiles
{
	/// <summary>
	/// The bin tool's assembly, reached through its Extractor type; Run executes it with the given
	/// arguments.
	/// </summary>
	private static readonly Assembly BinTool = typeof(Extractor).Assembly;

	// Full-width "Ｈｉ，　ｙｏｕ！" with a half-width comma (the game's line break) and a kanji.
	private static readonly byte[] Plain = Table((0, "Ｈｉ,\u3000ｙｏｕ！"), (7, "漢"));

	/// <summary>
	/// The result is not null-checked; a missing or null JSON fails the test at its first use.
	/// </summary>
	private PWAATSerializedData ReadJson(string path) => JsonConvert.DeserializeObject<PWAATSerializedData>(File.ReadAllText(path))!;

	[Fact]
	public void ExtractSingle_WritesHalfWidthEntriesWithBreaks()
	{
		File.WriteAllBytes(PathOf("credit_text.bin"), Cryptography.Encrypt(Plain));

		Run(BinTool, "-s", "-e", PathOf("credit_text.bin"), PathOf("out"));

		// An output path without an extension gets .json added.
		PWAATSerializedData data = ReadJson(PathOf("out.json"));
		// FileName keeps only the input's file name, not its folder.
		Assert.Equal("credit_text.bin", data.FileName);
		Assert.Equal([0, 7], data.TextList.Select(e => e.Index));
		Assert.Equal(["Hi<Break> you!", "漢"], data.TextList.Select(e => e.Original));
		// Extraction fills each Translation with a copy of its Original.
		Assert.All(data.TextList, e => Assert.Equal(e.Original, e.Translation));
	}

	[Fact]
	public void ExtractBatch_TakesEveryBinAndChoOfTheFolder()
	{
		string input = Folder("in");
		File.WriteAllBytes(PathOf("in", "a.bin"), Cryptography.Encrypt(Plain));
		File.WriteAllBytes(PathOf("in", "b.cho"), Cryptography.Encrypt(Plain));
		File.WriteAllBytes(PathOf("in", "c.mdt"), Cryptography.Encrypt(Plain));
		File.WriteAllBytes(PathOf("in", "d.bin"), Cryptography.Encrypt(Table((1, "Ｄ"))));
		// d.bin and d.cho share a base name but hold different tables, which exposes any name
		// clash in the output.
		File.WriteAllBytes(PathOf("in", "d.cho"), Cryptography.Encrypt(Plain));

		Run(BinTool, "-b", "-e", input, PathOf("out"));
		Run(BinTool, "-b", "-i", PathOf("out"), PathOf("back"));

		// Each JSON is named after its input without the extension, except d.cho beside d.bin,
		// which keeps its extension as d.cho.json; c.mdt is not taken.
		Assert.Equal(["a.json", "b.json", "d.cho.json", "d.json"], Directory.GetFiles(PathOf("out")).Select(Path.GetFileName).Order());
		Assert.Equal("b.cho", ReadJson(PathOf("out", "b.json")).FileName);
		// Batch insert restores each original name from the JSON's FileName.
		Assert.Equal(["a.bin", "b.cho", "d.bin", "d.cho"], Directory.GetFiles(PathOf("back")).Select(Path.GetFileName).Order());
		// d.bin gets its own one-entry table back, not Plain, so the two d files were not mixed
		// up.
		Assert.Equal(Table((1, "Ｄ")), Cryptography.Decrypt(File.ReadAllBytes(PathOf("back", "d.bin"))));
		Assert.Equal(Plain, Cryptography.Decrypt(File.ReadAllBytes(PathOf("back", "d.cho"))));
	}

	[Fact]
	public void Decrypt_KeepsTheInputExtensionInSingleAndBatchMode()
	{
		string input = Folder("in");
		File.WriteAllBytes(PathOf("in", "a.cho"), Cryptography.Encrypt(Plain));

		// The output is requested as single.bin, but the tool keeps the input's .cho extension, so
		// the assertion below reads single.cho.
		Run(BinTool, "-s", "-d", PathOf("in", "a.cho"), PathOf("single.bin"));
		Run(BinTool, "-b", "-d", input, PathOf("batch"));

		Assert.Equal(Plain, File.ReadAllBytes(PathOf("single.cho")));
		Assert.Equal(Plain, File.ReadAllBytes(PathOf("batch", "a.cho")));
	}

	[Fact]
	public void Insert_WritesTheJsonsExtensionEncryptedAndExtractsBackToTheSameEntries()
	{
		File.WriteAllBytes(PathOf("menu.cho"), Cryptography.Encrypt(Plain));
		Run(BinTool, "-s", "-e", PathOf("menu.cho"), PathOf("menu.json"));

		Run(BinTool, "-s", "-i", PathOf("menu.json"), PathOf("new.bin"));

		// The written extension comes from the JSON's FileName, menu.cho, not from the requested
		// new.bin.
		Assert.False(File.Exists(PathOf("new.bin")));
		Assert.Equal(Plain, Cryptography.Decrypt(File.ReadAllBytes(PathOf("new.cho"))));
	}

	[Fact]
	public void InsertBatchWithoutEncryption_FallsBackToOriginalForAnEmptyTranslation()
	{
		string input = Folder("json");
		File.WriteAllText(PathOf("json", "t.json"), """
			{"FileName": "t.bin", "TextList": [
				{"Index": 2, "Original": "Old", "Translation": "New<Break> line"},
				{"Index": 1, "Original": "Keep", "Translation": ""},
				{"Index": 3, "Original": "Gone"}]}
			""");

		// -ine inserts without encryption, so the written table is compared to Table directly.
		Run(BinTool, "-b", "-ine", input, PathOf("out"));

		// Entries are written in index order 1, 2, 3. The empty translation of 1 and the missing
		// one of 3 fall back to Original, and "<Break> " becomes a half-width comma and an
		// ideographic space, with the letters made full-width.
		Assert.Equal(Table((1, "Ｋｅｅｐ"), (2, "Ｎｅｗ,\u3000ｌｉｎｅ"), (3, "Ｇｏｎｅ")), File.ReadAllBytes(PathOf("out", "t.bin")));
	}

	[Fact]
	public void Migrate_CopiesEachTextTranslateIntoTranslation()
	{
		File.WriteAllText(PathOf("old.json"), """{"Version": 1, "TextList": [{"TextTranslate": "One"}, {"TextTranslate": "Two"}]}""");
		File.WriteAllText(PathOf("new.json"), """{"FileName": "x.bin", "TextList": [{"Index": 0, "Original": "a", "Translation": "a"}, {"Index": 1, "Original": "b", "Translation": "b"}]}""");

		// The old file's TextTranslate values are copied by position into the new entries, which
		// keep their Originals.
		Run(BinTool, "-s", "-m", PathOf("old.json"), PathOf("new.json"), PathOf("result"));

		PWAATSerializedData result = ReadJson(PathOf("result.json"));
		Assert.Equal(["One", "Two"], result.TextList.Select(e => e.Translation));
		Assert.Equal(["a", "b"], result.TextList.Select(e => e.Original));
	}

	[Fact]
	public void Migrate_OfListsOfDifferentLengthsWritesNothing()
	{
		File.WriteAllText(PathOf("old.json"), """{"TextList": [{"TextTranslate": "One"}]}""");
		File.WriteAllText(PathOf("new.json"), """{"FileName": "x.bin", "TextList": []}""");

		// One old entry against none: the tool prints a mismatch message and writes no result.
		string output = Run(BinTool, "-s", "-m", PathOf("old.json"), PathOf("new.json"), PathOf("result.json"));

		Assert.Contains("do not match", output);
		Assert.False(File.Exists(PathOf("result.json")));
	}

	[Theory]
	[InlineData("-h")]
	[InlineData("-s", "-x", "a", "b")]
	[InlineData("-s", "-e", "only-one-path")]
	[InlineData("-s", "-m", "a.json", "b.json")]
	public void HelpUnknownOperationAndTooFewArguments_PrintTheUsage(params string[] args)
	{
		// Help, an unknown operation, and too few paths for extract or for migrate all print the
		// usage text.
		Assert.Contains("Usage: PWAAT_bin_to_json.exe", Run(BinTool, args));
	}

	[Fact]
	public void MissingInputOrWrongExtension_PrintsItsMessageAndWritesNothing()
	{
		File.WriteAllBytes(PathOf("table.txt"), Cryptography.Encrypt(Plain));

		string missing = Run(BinTool, "-s", "-e", PathOf("none.bin"), PathOf("a.json"));
		string wrong = Run(BinTool, "-s", "-i", PathOf("table.txt"), PathOf("b.bin"));

		Assert.Contains("Input file does not exist.", missing);
		Assert.Contains("Input file is not a .json file.", wrong);
		// Only the file written above remains, so neither call created an output.
		Assert.Equal(["table.txt"], Directory.GetFiles(Root).Select(Path.GetFileName));
	}

	[Fact]
	public void WidthConversion_MapsOnlyTheFullWidthFormsAndTheIdeographicSpace()
	{
		// Only the full-width forms (Ａ, ～, ！, ｚ) and U+3000 change; the kanji and the ideographic
		// comma U+3001 pass through unchanged in both directions.
		Assert.Equal("A~! z漢\u3001", TextUtils.ToHalfWidthChars("Ａ～！\u3000ｚ漢\u3001"));
		Assert.Equal("Ａ～！\u3000ｚ漢\u3001", TextUtils.ToFullWidthChars("A~! z漢\u3001"));
	}
}
