/*
 * Platform hook that starts listening through the SMS retriever.
 */
namespace Bill.Services.PaiementMobile
{
    public interface IListenToSmsRetriever
    {
        void ListenToSmsRetriever();
    }
}
