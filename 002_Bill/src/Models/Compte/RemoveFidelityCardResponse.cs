/*
 * Response for card removal. It is GenericResponseWithCRC specialised to ReferentialsData and adds
 * nothing.
 */
using Bill.Models.Referentials;
using Bill.Services.Http;

namespace Bill.Models.Compte
{
    public class RemoveFidelityCardResponse : GenericResponseWithCRC<ReferentialsData>
    {
        public RemoveFidelityCardResponse()
        {

        }
    }
}
