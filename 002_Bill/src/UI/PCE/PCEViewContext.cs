namespace Bill.UI.PCE
{
    /// <summary>
    /// The screen a PCEView stands in: card registration, the e-mail incitation, the preferences,
    /// or the e-mail asked while signing in.
    /// </summary>
    public enum PCEViewContext
    {
        Encartement,
        Incitation,
        Preferences,
        SignInEmailCollecting
    }
}
