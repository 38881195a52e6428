namespace VelraDor.Model
{
    /// <summary>
    /// Where the wallet stands for this user on this device. The first value is the state of a user
    /// with no wallet.
    /// </summary>
    public enum WalletState
    {
        /// <summary>No wallet yet: one is created with a new PIN.</summary>
        noPwdWalletRequested,
        /// <summary>The user's wallet is not paired with this device: the PIN pairs it.</summary>
        pinWalletRequested,
        /// <summary>Paired, with no payment method yet: a card is added through the web page and its token.</summary>
        activationWalletTokenRequested,
        /// <summary>Paired, but blocked by the platform: it cannot pay.</summary>
        isWalletConnected,
        /// <summary>Paired, with a payment method: the barcode can be shown and baskets paid.</summary>
        Ready
    }

    public enum Failure
    {
        BadPin,
        WalletBlocked,
        WalletDeleted,
        SystemError,
        AuthenticationFailureTrial1,
        AuthenticationFailureTrial2,
        NetworkError,
        REJECTED_BY_THE_BANK,
        BANK_IS_UNREACHABLE,
        PENDING_PAYMENT_EXPIRED,
        TEMPORARY_COMMAND_NOT_FOUND,
        BASKET_EXPIRED
    }

    public enum BuildEnvironment
    {
        DEV,
        RCT,
        PRD,
        MOCK,
        UNKNOWN
    }
}
