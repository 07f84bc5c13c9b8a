/*
 * Cryptography tab: the mode picks the folder pair and any file name matches. Each file is read
 * whole, decrypted or encrypted with the bin-to-JSON project's Cryptography, and written under the
 * same name.
 */
using PWAATExtractorSuite.Models;
using PWAATExtractorSuite.ViewModels.Shared;
using R3;
using GameCryptography = PWAAT_bin_to_json.Cryptography;

namespace PWAATExtractorSuite.ViewModels.Cryptography;

/// <summary>
/// Decrypt: Original to Decrypted; Encrypt: Decrypted to Encrypted; any file, same name.
/// </summary>
public class CryptographyOperationTabViewModel(WorkspaceTabViewModel workspace) : OperationTabViewModel<CryptographyOperationMode>(workspace)
{
    public BindableReactiveProperty<bool> OpenFolderWhenDone => OpenWhenDone;

    protected override string Describe(CryptographyOperationMode mode) => mode == CryptographyOperationMode.Decrypt
        ? "Decrypt: writes the decrypted bytes of the game files in the Original folder, of any extension, to the Decrypted folder."
        : "Encrypt: writes the encrypted bytes of the files in the Decrypted folder to the Encrypted folder, ready for the game.";

    protected override (string Input, string Output, string[] Patterns) FoldersOf(CryptographyOperationMode mode) => mode == CryptographyOperationMode.Decrypt
        ? ("Original", "Decrypted", ["*"])
        : ("Decrypted", "Encrypted", ["*"]);

    protected override async Task RunAsync(string input, string output)
    {
        // The mode is read once, and files are then handled one at a time.
        bool decrypt = OperationMode == CryptographyOperationMode.Decrypt;
        // Batch takes every file in the top level of the input folder; Single takes only the
        // picked file.
        string[] files = FileMode == FileMode.Single ? [input] : Directory.GetFiles(input);
        foreach (string file in files)
        {
            // In batch mode the target is the output folder plus the input's file name, e.g.
            // <input>/a.bin becomes <output>/a.bin.
            string target = FileMode == FileMode.Single ? output : Path.Combine(output, Path.GetFileName(file));
            byte[] data = await File.ReadAllBytesAsync(file);
            await File.WriteAllBytesAsync(target, decrypt ? GameCryptography.Decrypt(data) : GameCryptography.Encrypt(data));
            Console.WriteLine($"{target} has been successfully {(decrypt ? "decrypted" : "encrypted")}.");
        }
    }
}
