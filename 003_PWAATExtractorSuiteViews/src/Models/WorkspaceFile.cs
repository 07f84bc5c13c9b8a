using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PWAATExtractorSuite.Models;

/// <summary>
/// The JSON of one workspace (.pwaatws): its kind, its root folder, each child folder by name and,
/// for a Scenario workspace, the speaker file.
/// </summary>
public class WorkspaceFile
{
    public const string Extension = ".pwaatws";

    [JsonConverter(typeof(StringEnumConverter))]
    public ExtractorType Type { get; set; }

    public string RootFolder { get; set; } = string.Empty;

    public Dictionary<string, string> Folders { get; set; } = [];

    public string? SpeakerFile { get; set; }

    public static WorkspaceFile Read(string path)
    {
        return JsonConvert.DeserializeObject<WorkspaceFile>(File.ReadAllText(path))
               ?? throw new InvalidDataException($"{path} is not a workspace file.");
    }

    public void Write(string path)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
    }
}
