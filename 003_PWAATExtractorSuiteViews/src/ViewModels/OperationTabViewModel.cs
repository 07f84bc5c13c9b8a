using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Shared;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace PWAATExtractorSuite.ViewModels;

/// <summary>
/// What the three Operation tabs share: the file mode, the operation, their descriptions, "open
/// output folder when done" and Start Operation, which runs the operation on the workspace's
/// folders and reports what the tools printed, or the error that stopped them, in the notification
/// dialog.
/// </summary>
public abstract class OperationTabViewModel<TMode> : ReactiveObject where TMode : struct, Enum
{
    protected OperationTabViewModel(WorkspaceTabViewModel workspace)
    {
        Workspace = workspace;
        IsWorkspaceValid = workspace.IsWorkspaceValid;
        FileModeDescription = new R3.BindableReactiveProperty<string>(DescribeFileMode(FileMode));
        OperationDescription = new R3.BindableReactiveProperty<string>(Describe(OperationMode));
        SetFileModeCommand = ReactiveCommand.Create<FileMode>(mode =>
        {
            FileMode = mode;
            FileModeDescription.Value = DescribeFileMode(mode);
        });
        SetOperationModeCommand = ReactiveCommand.Create<TMode>(mode =>
        {
            OperationMode = mode;
            OperationDescription.Value = Describe(mode);
        });
        StartOperationCommand = ReactiveCommand.CreateFromTask(StartOperationAsync);
    }

    protected WorkspaceTabViewModel Workspace { get; }

    public R3.BindableReactiveProperty<bool> IsWorkspaceValid { get; }

    public FileMode FileMode { get; private set; } = FileMode.Single;

    public TMode OperationMode { get; private set; }

    public R3.BindableReactiveProperty<string> FileModeDescription { get; }

    public R3.BindableReactiveProperty<string> OperationDescription { get; }

    public ReactiveCommand<FileMode, RxVoid> SetFileModeCommand { get; }

    public ReactiveCommand<TMode, RxVoid> SetOperationModeCommand { get; }

    public ReactiveCommand<RxVoid, RxVoid> StartOperationCommand { get; }

    protected R3.BindableReactiveProperty<bool> OpenWhenDone { get; } = new();

    private static string DescribeFileMode(FileMode mode) => mode == FileMode.Single
        ? "Single: pick one file of the input folder; the result goes to the output folder under the same name."
        : "Batch: every matching file of the input folder is processed into the output folder.";

    protected abstract string Describe(TMode mode);

    /// <summary>
    /// The workspace folders an operation reads and writes, and the file patterns it takes.
    /// </summary>
    protected abstract (string Input, string Output, string[] Patterns) FoldersOf(TMode mode);

    /// <summary>
    /// Runs the operation through the tools: on one file and its output path in Single mode, or
    /// on the input and output folders in Batch mode.
    /// </summary>
    protected abstract Task RunAsync(string input, string output);

    private async Task StartOperationAsync()
    {
        var (inputName, outputName, patterns) = FoldersOf(OperationMode);
        string input = Workspace.FolderOf(inputName);
        string outputFolder = Workspace.FolderOf(outputName);
        string output = outputFolder;
        if (FileMode == FileMode.Single)
        {
            string? file = await PlatformServices.PickFileAsync($"{OperationMode}: pick a file", input, patterns);
            if (file is null)
                return;
            input = file;
            output = Path.Combine(outputFolder, Path.GetFileName(file));
        }

        // The tools report on the console; what they print is the report.
        TextWriter console = Console.Out;
        var report = new StringWriter();
        Console.SetOut(report);
        string title = $"{OperationMode} finished";
        try
        {
            await RunAsync(input, output);
        }
        catch (Exception exception)
        {
            title = $"{OperationMode} failed";
            report.WriteLine($"Error: {exception.Message}");
        }
        finally
        {
            Console.SetOut(console);
        }

        string message = report.ToString().Trim();
        PlatformServices.ShowNotification(title, message.Length > 0 ? message : $"No matching file in {input}.");
        if (OpenWhenDone.Value)
            await PlatformServices.OpenInSystemAsync(outputFolder);
    }
}
