/*
 * Drives the Operation tab of each page kind on the headless platform. Each test runs the wizard
 * to create a workspace under Root, puts input in the matching folder and starts an operation in
 * Batch or Single mode. It then checks the files written to the target folder and the notification
 * dialog. Scenario inputs come from ScenarioToolTests, so the GUI results match the command-line
 * ones.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Newtonsoft.Json;
using PWAAT_bin_to_json;
using PWAAT_scenario_extractor.Simplifier;
using PWAATExtractorSuite.ViewModels.Dialogs;
using PWAATExtractorSuite.ViewModels.Scenario;

namespace PWAATTests.Suite;

public class OperationTests : SuiteTestBase
{
	/// <summary>
	/// A plain table built by Table from two full-width strings; extracting it gives the
	/// translations Hi and Bye.
	/// </summary>
	private static readonly byte[] Plain = Table((0, "Ｈｉ"), (1, "Ｂｙｅ"));

	/// <summary>
	/// Runs an operation from the Operation tab; in Single mode answers the file picker and
	/// returns the folder it opened in.
	/// </summary>
	private static async Task<(NotificationDialogViewModel Report, string? PickerFolder)> Operate(Window window, string operation, string? singleFile = null)
	{
		Tab(window, "Operation");
		// Single mode opens a file picker after Start Operation, which Pick answers; Batch works
		// on the whole input folder.
		Click(window, singleFile is null ? "Batch" : "Single");
		Click(window, operation);
		Click(window, "Start Operation");
		string? pickerFolder = singleFile is null ? null : await Pick(window, singleFile);
		// The report can appear after the click returns, so the test waits for it.
		await Until(() => Dialog(window) is NotificationDialogViewModel);
		return ((NotificationDialogViewModel)Dialog(window)!, pickerFolder);
	}

	[AvaloniaFact]
	public async Task BinaryExtractBatch_WritesAJsonForEveryTable()
	{
		var window = Start();
		await RunWizard(window, "_Binary", Root);
		File.WriteAllBytes(PathOf("Original", "a.bin"), Cryptography.Encrypt(Plain));
		// Batch extract takes both .bin and .cho files.
		File.WriteAllBytes(PathOf("Original", "b.cho"), Cryptography.Encrypt(Plain));

		var (report, _) = await Operate(window, "Extract");

		Assert.Equal("Extract finished", report.Title.Value);
		Assert.Contains(PathOf("Extracted", "b.json") + " has been successfully extracted.", report.Message.Value);
		var data = JsonConvert.DeserializeObject<PWAATSerializedData>(File.ReadAllText(PathOf("Extracted", "a.json")))!;
		Assert.Equal(["Hi", "Bye"], data.TextList.Select(e => e.Translation));
	}

	[AvaloniaFact]
	public async Task BinaryInsertSingle_PicksInExtractedAndWritesTheEncryptedTable()
	{
		var window = Start();
		await RunWizard(window, "_Binary", Root);
		// Index 0 has an empty Translation and index 1 a filled one. The inserted table equals
		// Plain (Hi, Bye), so an empty Translation falls back to Original, and the output is named
		// by FileName.
		File.WriteAllText(PathOf("Extracted", "menu.json"), """{"FileName": "menu.cho", "TextList": [{"Index": 0, "Original": "Hi", "Translation": ""}, {"Index": 1, "Original": "x", "Translation": "Bye"}]}""");

		var (_, pickerFolder) = await Operate(window, "Insert", PathOf("Extracted", "menu.json"));

		// The Insert picker opens in the Extracted folder.
		Assert.Equal(PathOf("Extracted"), pickerFolder);
		Assert.Equal(Plain, Cryptography.Decrypt(File.ReadAllBytes(PathOf("Inserted", "menu.cho"))));
	}

	[AvaloniaFact]
	public async Task AFileTheOperationDoesNotExpect_IsReportedAsTheError()
	{
		var window = Start();
		await RunWizard(window, "_Binary", Root);
		// This file is written unencrypted, so extracting it fails: the dialog reports the error
		// and Extracted stays empty.
		File.WriteAllBytes(PathOf("Original", "plain.bin"), Plain);

		var (report, _) = await Operate(window, "Extract");

		Assert.Equal("Extract failed", report.Title.Value);
		Assert.Contains("Error: ", report.Message.Value);
		Assert.Empty(Directory.GetFiles(PathOf("Extracted")));
	}

	[AvaloniaFact]
	public async Task CryptographyDecryptBatch_DecryptsFilesOfAnyExtension()
	{
		var window = Start();
		await RunWizard(window, "_Cryptography", Root);
		// The cryptography batch takes files of any extension.
		File.WriteAllBytes(PathOf("Original", "font.dat"), Cryptography.Encrypt(Plain));

		var (report, _) = await Operate(window, "Decrypt");

		Assert.Contains("successfully decrypted", report.Message.Value);
		Assert.Equal(Plain, File.ReadAllBytes(PathOf("Decrypted", "font.dat")));
	}

	[AvaloniaFact]
	public async Task CryptographyEncryptSingle_EncryptsThePickedFile()
	{
		var window = Start();
		await RunWizard(window, "_Cryptography", Root);
		File.WriteAllBytes(PathOf("Decrypted", "font.dat"), Plain);

		await Operate(window, "Encrypt", PathOf("Decrypted", "font.dat"));

		Assert.Equal(Plain, Cryptography.Decrypt(File.ReadAllBytes(PathOf("Encrypted", "font.dat"))));
	}

	[AvaloniaFact]
	public async Task ScenarioExtractBatch_WritesTheScriptText()
	{
		var window = Start();
		await RunWizard(window, "_Scenario", Root);
		File.WriteAllBytes(PathOf("Original", "sc0.mdt"), Cryptography.Encrypt(ScenarioToolTests.Scenario()));

		await Operate(window, "Extract");

		Assert.Equal(ScenarioToolTests.Extracted.ReplaceLineEndings("\r\n"), File.ReadAllText(PathOf("Extracted", "sc0.txt")));
	}

	[AvaloniaFact]
	public async Task ScenarioSimplifyBatch_UsesTheSpeakerFileOnlyWhenItsPathIsSet()
	{
		var window = Start();
		var page = (ScenarioExtractorViewModel)await RunWizard(window, "_Scenario", Root);
		File.WriteAllText(PathOf("Extracted", "sc0.txt"), ScenarioToolTests.Extracted);
		File.WriteAllText(PathOf("speakers.json"), """{"Speakers": [{"Id": 512, "Name": "Phoenix"}]}""");

		await Operate(window, "Simplify");
		// With no speaker file path set, the speaker line stays.
		Assert.Contains("SetSpeakerId(512);", File.ReadAllLines(PathOf("Simplified", "sc0.txt")));
		// Closes the first report; otherwise the second Operate would find it still open and
		// return before the second run ends.
		Click(window, "OK");
		page.SpeakerDefinitionTabViewModel.FileSelector.FilePath.Value = PathOf("speakers.json");
		await Operate(window, "Simplify");

		// With the name known, only the name, the two Text lines and ReadKey remain. 4 and 13 are
		// the lines of Text("Hi") and Text("Bye") in Extracted.
		Assert.Equal(["{AAT_TE version: 1.4.0}", "Phoenix", "#\"Hi\"", "ReadKey();", "#\"Bye\""], File.ReadAllLines(PathOf("Simplified", "sc0.txt")));
		Assert.Equal(["4", "13"], File.ReadAllLines(PathOf("Simplified", "sc0.meta")));
	}

	[AvaloniaFact]
	public async Task ScenarioDesimplifySingle_PutsThePickedTranslationIntoItsExtractedOriginal()
	{
		var window = Start();
		await RunWizard(window, "_Scenario", Root);
		File.WriteAllText(PathOf("Extracted", "sc0.txt"), ScenarioToolTests.Extracted);
		await Simplifier.SimplifySingle(PathOf("Extracted", "sc0.txt"), PathOf("Simplified", "sc0.txt"), null);
		File.WriteAllText(PathOf("Simplified", "sc0.txt"), File.ReadAllText(PathOf("Simplified", "sc0.txt")).Replace("#\"Bye\"", "#\"See you\""));

		var (_, pickerFolder) = await Operate(window, "Desimplify", PathOf("Simplified", "sc0.txt"));

		Assert.Equal(PathOf("Simplified"), pickerFolder);
		// Both sides are normalized to LF, because Extracted was written as is rather than
		// converted to CRLF.
		Assert.Equal(ScenarioToolTests.Extracted.Replace("\"Bye\"", "\"See you\"").ReplaceLineEndings("\n"),
			File.ReadAllText(PathOf("Desimplified", "sc0.txt")).ReplaceLineEndings("\n"));
	}

	[AvaloniaFact]
	public async Task ScenarioInsertBatch_WritesTheEncryptedScenario()
	{
		var window = Start();
		await RunWizard(window, "_Scenario", Root);
		File.WriteAllText(PathOf("Desimplified", "sc0.txt"), ScenarioToolTests.Extracted);

		await Operate(window, "Insert");

		// Batch insert reads Desimplified and writes encrypted .mdt files to Inserted.
		Assert.Equal(ScenarioToolTests.Scenario(), Cryptography.Decrypt(File.ReadAllBytes(PathOf("Inserted", "sc0.mdt"))));
	}
}
