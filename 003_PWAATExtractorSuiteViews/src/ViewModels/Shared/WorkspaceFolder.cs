using R3;

namespace PWAATExtractorSuite.ViewModels.Shared;

/// <summary>
/// A named folder of a workspace: the root, or one of its children.
/// </summary>
public class WorkspaceFolder(string name)
{
    public BindableReactiveProperty<string> Name { get; } = new(name);
    public BindableReactiveProperty<string> TargetFolder { get; } = new(string.Empty);
}
