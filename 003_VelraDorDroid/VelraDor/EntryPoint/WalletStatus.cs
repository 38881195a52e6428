using VelraDor.Model;

namespace VelraDor.EntryPoint
{
    /// <summary>
    /// What the platform knows of the user's wallet, as seen from this device.
    /// </summary>
    internal class WalletStatus
    {
        public bool Exists { get; set; }
        /// <summary>The wallet is paired with this device's fingerprint and signing key.</summary>
        public bool Paired { get; set; }
        public bool Blocked { get; set; }
        public int PayMethodCount { get; set; }

        /// <summary>
        /// A paired wallet also needs the device PIN that the pairing left on this device;
        /// without it the device pairs again.
        /// </summary>
        internal WalletState ToWalletState(bool hasDevicePin)
        {
            if (!Exists)
                return WalletState.noPwdWalletRequested;
            if (!Paired || !hasDevicePin)
                return WalletState.pinWalletRequested;
            if (Blocked)
                return WalletState.isWalletConnected;
            return PayMethodCount == 0 ? WalletState.activationWalletTokenRequested : WalletState.Ready;
        }
    }
}
