namespace Bill.Models.PCE
{
    /// <summary>
    /// The customer's consents (SMS, e-mail, commercial offers) and the phone number for the SMS.
    /// </summary>
    public class Optins
    {
        public bool OptinSms { get; set; }

        public bool OptinMail { get; set; }

        public bool OptinCom { get; set; }

        public string PhoneNumber { get; set; }
    }
}
