using static PWAAT_bin_to_json.TextUtils;

namespace PWAAT_bin_to_json;

/// <summary>
/// The JSON written by the extractor and read by the inserter and the migrator.
/// </summary>
public class PWAATSerializedData
{
	public string FileName { get; set; } = string.Empty;
	public List<TextEntry> TextList { get; set; } = [];
}
