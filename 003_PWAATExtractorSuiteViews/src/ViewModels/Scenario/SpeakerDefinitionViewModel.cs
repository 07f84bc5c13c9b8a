using R3;

namespace PWAATExtractorSuite.ViewModels.Scenario;

/// <summary>
/// One row of the speaker grid.
/// </summary>
public class SpeakerDefinitionViewModel(int id, string name)
{
    public BindableReactiveProperty<int> Id { get; } = new(id);
    public BindableReactiveProperty<string> Name { get; } = new(name);
}
