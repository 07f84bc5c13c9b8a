/*
 * Runs the simplifier through the command line. Simplifying turns an extracted script into speaker
 * names and quoted text lines, plus a .meta file listing the source lines of those texts.
 * Desimplifying uses that .meta to put edited texts back into the extracted original. The first
 * flag picks single or batch mode, and the second picks the operation.
 */
using PWAAT_scenario_extractor.Simplifier;
using System.Reflection;

namespace PWAATTests;

public class SimplifierTests : TestFiles
{
	private static readonly Assembly ScenarioTool = typeof(Simplifier).Assembly;

	private static readonly string[] Extracted =
	[
		"Block(0);",
		"MessageInit();",
		"SetSpeakerId(512);",
		"Text(\"Hold it!\");",
		"Wait(30);",
		"NewLine();",
		"SetTextColor(1);",
		"Text(\"Objection!\");",
		"ReadKey();",
		"SetSpeakerId(7);",
		"Text(\"Hm.\");",
		"PlayBGM(3, 4);",
	];

	/// <summary>
	/// Speaker 512 has a name here, but speaker 7 from Extracted does not, so its SetSpeakerId line
	/// survives simplification.
	/// </summary>
	private const string Speakers = """{"Speakers": [{"Id": 512, "Name": "Phoenix"}, {"Id": 3, "Name": "Maya"}]}""";

	private string[] Lines(params string[] path) => File.ReadAllLines(PathOf(path));

	[Fact]
	public void SimplifySingle_WritesNamesTextLinesKeptCommandsAndTheMeta()
	{
		File.WriteAllLines(PathOf("sc.txt"), Extracted);
		File.WriteAllText(PathOf("speakers.json"), Speakers);

		Run(ScenarioTool, "-s", "-s", PathOf("sc.txt"), PathOf("simple.txt"), PathOf("speakers.json"));

		// Block, MessageInit and PlayBGM are dropped, SetSpeakerId(512) becomes its name, and each
		// Text becomes a #-quoted line; the remaining commands are kept as they are.
		Assert.Equal(
			["{AAT_TE version: 1.4.0}", "Phoenix", "#\"Hold it!\"", "Wait(30);", "NewLine();", "SetTextColor(1);",
			 "#\"Objection!\"", "ReadKey();", "SetSpeakerId(7);", "#\"Hm.\""],
			Lines("simple.txt"));
		// These are the 1-based lines of the three Text commands in sc.txt.
		Assert.Equal(["4", "8", "11"], Lines("simple.meta"));
	}

	[Fact]
	public void SimplifyBatchWithoutASpeakerFile_KeepsTheSetSpeakerIdLines()
	{
		string input = Folder("in");
		File.WriteAllLines(PathOf("in", "a.txt"), Extracted);
		File.WriteAllLines(PathOf("in", "b.txt"), Extracted[..4]);

		Run(ScenarioTool, "-b", "-s", input, PathOf("out"));

		Assert.Equal(["a.meta", "a.txt", "b.meta", "b.txt"], Directory.GetFiles(PathOf("out")).Select(Path.GetFileName).Order());
		// With no names known, the speaker line stays at index 1, right after the version line.
		Assert.Equal("SetSpeakerId(512);", Lines("out", "a.txt")[1]);
	}

	[Fact]
	public void DesimplifySingle_PutsTranslatedLinesBackAndLeavesAnUntouchedFileAsItWas()
	{
		File.WriteAllLines(PathOf("sc.txt"), Extracted);
		Run(ScenarioTool, "-s", "-s", PathOf("sc.txt"), PathOf("simple.txt"));
		// Desimplifying before any edit must give back sc.txt line for line.
		Run(ScenarioTool, "-s", "-ds", PathOf("sc.txt"), PathOf("simple.txt"), PathOf("same.txt"));
		File.WriteAllLines(PathOf("simple.txt"), Lines("simple.txt").Select(l => l.Replace("Objection!", "Take that!")));

		Run(ScenarioTool, "-s", "-ds", PathOf("sc.txt"), PathOf("simple.txt"), PathOf("result.txt"));

		Assert.Equal(Extracted, Lines("same.txt"));
		Assert.Equal(Extracted.Select(l => l.Replace("Objection!", "Take that!")), Lines("result.txt"));
	}

	[Fact]
	public void DesimplifyBatch_PairsEachSimplifiedFileWithItsOriginal()
	{
		string original = Folder("original");
		File.WriteAllLines(PathOf("original", "a.txt"), Extracted);
		File.WriteAllLines(PathOf("original", "b.txt"), Extracted);
		File.WriteAllLines(PathOf("original", "c.txt"), Extracted);
		Run(ScenarioTool, "-b", "-s", original, PathOf("simple"));
		File.WriteAllLines(PathOf("simple", "a.txt"), Lines("simple", "a.txt").Select(l => l.Replace("Hm.", "Well.")));
		// Without b.meta, b.txt is reported and skipped, while a and c are still written.
		File.Delete(PathOf("simple", "b.meta"));

		string output = Run(ScenarioTool, "-b", "-ds", original, PathOf("simple"), Folder("result"));

		Assert.Equal("Text(\"Well.\");", Lines("result", "a.txt")[10]);
		Assert.Contains("Metadata file for b.txt not found. Skipping.", output);
		Assert.Equal(["a.txt", "c.txt"], Directory.GetFiles(PathOf("result")).Select(Path.GetFileName).Order());
	}

	[Fact]
	public void Desimplify_WithoutTheMetaFilePrintsItsMessageAndWritesNothing()
	{
		File.WriteAllLines(PathOf("sc.txt"), Extracted);
		// This file is written by hand, so no simple.meta exists beside it.
		File.WriteAllLines(PathOf("simple.txt"), ["{AAT_TE version: 1.4.0}", "#\"x\""]);

		string output = Run(ScenarioTool, "-s", "-ds", PathOf("sc.txt"), PathOf("simple.txt"), PathOf("result.txt"));

		Assert.Contains("Metadata file not found.", output);
		Assert.False(File.Exists(PathOf("result.txt")));
	}
}
