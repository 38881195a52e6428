/*
 * Immutable pair of a state string and a token, both set once through the constructor.
 */
namespace Bill.Services.PaiementMobile
{
    public class AddPaymentMethodResult
    {
        public string State { get; }
        public string Token { get; }

        public AddPaymentMethodResult(string state, string token)
        {
            State = state;
            Token = token;
        }
    }
}
