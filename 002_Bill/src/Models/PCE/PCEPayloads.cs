using Bill.Services.Http;

namespace Bill.Models.PCE
{
    /// <summary>
    /// Sets the customer's consents and, when given, the e-mail address (PCE_SET_OPTIN).
    /// </summary>
    public class SetOptinPayload : GenericPayload
    {
        public bool OptinSms { get; set; }

        public bool OptinCom { get; set; }

        public bool OptinMail { get; set; }

        public string Email { get; set; }
    }

    /// <summary>
    /// Tells that the customer declined to give an e-mail address (PCE_DENY_EMAIL).
    /// </summary>
    public class DenyMailInputPayload : GenericPayload
    {
    }
}
