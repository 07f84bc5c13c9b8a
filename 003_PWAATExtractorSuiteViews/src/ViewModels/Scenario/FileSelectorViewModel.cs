using R3;

namespace PWAATExtractorSuite.ViewModels.Scenario;

/// <summary>
/// A labelled file path.
/// </summary>
public class FileSelectorViewModel(string label)
{
    public BindableReactiveProperty<string> Label { get; } = new(label);
    public BindableReactiveProperty<string> FilePath { get; } = new(string.Empty);
}
