/*
 * Tracks a workspace's root folder and its named children, and recomputes IsWorkspaceValid after
 * every change. Folders arrive three ways. Create makes <root>/<Name> for every child, Fill copies
 * the paths from a saved workspace file, and the pickers set the root or one child directly. After
 * the root picker or Load Folders, each child whose folder exists under the root takes that
 * folder. The operation tabs look paths up by child name through FolderOf.
 */
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels.Shared;

/// <summary>
/// The root folder and the named child folders of a workspace; it is valid when all of them exist.
/// </summary>
public class WorkspaceTabViewModel : ReactiveObject
{
    public WorkspaceTabViewModel(params string[] childNames)
    {
        Directories = childNames.Select(name => new WorkspaceFolder(name)).ToList();
        LoadFolders = ReactiveCommand.Create(ReadChildren);
        SelectFolder = ReactiveCommand.CreateFromTask(async () =>
        {
            string? folder = await PlatformServices.PickFolderAsync("Workspace Root Folder");
            if (folder is null)
                return;
            Workspace.TargetFolder.Value = folder;
            ReadChildren();
        });
        OpenFolder = ReactiveCommand.CreateFromTask(() => PlatformServices.OpenInSystemAsync(Workspace.TargetFolder.Value));
        // Only re-checks validity; the folder argument is not used.
        LoadContents = ReactiveCommand.Create<WorkspaceFolder>(_ => Validate());
        SelectSubFolder = ReactiveCommand.CreateFromTask<WorkspaceFolder>(async child =>
        {
            string? folder = await PlatformServices.PickFolderAsync($"{child.Name.Value} Folder");
            // A cancelled pick keeps the child's old path, but validity is still re-checked.
            if (folder is not null)
                child.TargetFolder.Value = folder;
            Validate();
        });
        OpenSubFolder = ReactiveCommand.CreateFromTask<WorkspaceFolder>(child => PlatformServices.OpenInSystemAsync(child.TargetFolder.Value));
    }

    public WorkspaceFolder Workspace { get; } = new("Root");

    public IReadOnlyList<WorkspaceFolder> Directories { get; }

    public R3.BindableReactiveProperty<bool> IsWorkspaceValid { get; } = new();

    public ReactiveCommand<RxVoid, RxVoid> LoadFolders { get; }
    public ReactiveCommand<RxVoid, RxVoid> SelectFolder { get; }
    public ReactiveCommand<RxVoid, RxVoid> OpenFolder { get; }
    public ReactiveCommand<WorkspaceFolder, RxVoid> LoadContents { get; }
    public ReactiveCommand<WorkspaceFolder, RxVoid> SelectSubFolder { get; }
    public ReactiveCommand<WorkspaceFolder, RxVoid> OpenSubFolder { get; }

    /// <summary>
    /// A name that was not given to the constructor makes First throw InvalidOperationException.
    /// </summary>
    public string FolderOf(string childName) => Directories.First(d => d.Name.Value == childName).TargetFolder.Value;

    /// <summary>
    /// Creates the root and every child folder inside it, and fills the tab with them.
    /// </summary>
    public void Create(string root)
    {
        // The root is stored as a full path, so a relative root resolves against the current
        // directory before the children are created in it.
        Workspace.TargetFolder.Value = Path.GetFullPath(root);
        foreach (WorkspaceFolder child in Directories)
            Directory.CreateDirectory(Path.Combine(Workspace.TargetFolder.Value, child.Name.Value));
        ReadChildren();
    }

    /// <summary>
    /// Fills the tab from a workspace file's folders.
    /// </summary>
    public void Fill(string root, IReadOnlyDictionary<string, string> children)
    {
        Workspace.TargetFolder.Value = root;
        foreach (WorkspaceFolder child in Directories)
            child.TargetFolder.Value = children.GetValueOrDefault(child.Name.Value, string.Empty);
        Validate();
    }

    /// <summary>
    /// Takes each child from &lt;root&gt;/&lt;Name&gt; where that folder exists, then re-checks.
    /// </summary>
    private void ReadChildren()
    {
        foreach (WorkspaceFolder child in Directories)
        {
            string folder = Path.Combine(Workspace.TargetFolder.Value, child.Name.Value);
            // An empty root is skipped, since Path.Combine would then give only the child's name,
            // a path relative to the current directory. Children with no folder under the root
            // keep their previous path.
            if (Workspace.TargetFolder.Value.Length > 0 && Directory.Exists(folder))
                child.TargetFolder.Value = folder;
        }
        Validate();
    }

    private void Validate()
    {
        // Directory.Exists is false for an empty path, so any unset folder makes the workspace
        // invalid; with no children, only the root must exist.
        IsWorkspaceValid.Value = Directory.Exists(Workspace.TargetFolder.Value)
                                 && Directories.All(d => Directory.Exists(d.TargetFolder.Value));
    }
}
