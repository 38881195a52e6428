namespace VelraDor.PlatformSpecific
{
    /// <summary>
    /// Identifies the device to the payment platform.
    /// </summary>
    public interface IDeviceFingerprint
    {
        string GetDeviceFingerprint();
    }

    /// <summary>
    /// The device's security report, sent with the wallet's enrolment.
    /// </summary>
    public interface ISecurityHelper
    {
        bool IsDebuggerAttached();
        bool IsDevelopperModeActivated();
        bool IsEmulator();
        bool IsDeviceRooted();
    }

    /// <summary>
    /// The device's key store: the PIN pair that keeps the device PIN, the server pair that signs
    /// the requests, and RSA-OAEP with the platform's key.
    /// </summary>
    public interface IPlatformEncryptionKeyHelper
    {
        void CreatePinKey();
        byte[] CreateFingerPin();
        string GetFingerPinBlock(string publicKey, byte[] encryptedPin);
        byte[] EncipherRSAOAEP(byte[] key, byte[] toEncrypt);
        byte[] GetPublicServerKeyAsByteArray();
        string SignBase64(string toSign);
    }
}
