namespace PWAAT_bin_to_json;

/// <summary>
/// The older, broken JSON format that the migrator reads; keys other than these are ignored.
/// </summary>
public static class LegacyTextUtils
{
	public class TBinText
	{
		public List<TextEntry> TextList { get; set; } = [];
	}

	public class TextEntry
	{
		public string TextTranslate { get; set; } = string.Empty;
	}
}
