using Newtonsoft.Json;

namespace PWAATExtractorSuite.Models;

/// <summary>
/// The suite's settings, kept as one small JSON file in the user's application-data folder.
/// </summary>
public class Settings
{
    public static string FilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
        "PWAATExtractorSuite", "settings.json");

    public bool OpenLastWorkspaceOnStartup { get; set; }

    /// <summary>
    /// The workspace file opened or saved last.
    /// </summary>
    public string? LastWorkspace { get; set; }

    public static Settings Load()
    {
        return File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Settings>(File.ReadAllText(FilePath)) ?? new Settings()
            : new Settings();
    }

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    /// <summary>
    /// Records a workspace file as the last one opened or saved.
    /// </summary>
    public static void RecordLastWorkspace(string workspaceFile)
    {
        Settings settings = Load();
        settings.LastWorkspace = workspaceFile;
        settings.Save();
    }
}
