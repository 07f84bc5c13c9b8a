/*
 * Decrypt reads Original into Decrypted; Encrypt reads Decrypted into Encrypted.
 */
namespace PWAATExtractorSuite.ViewModels.Cryptography;

public enum CryptographyOperationMode
{
    Decrypt,
    Encrypt
}
