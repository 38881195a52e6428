/*
 * Store update reply: GenericResponseWithCRC typed with ReferentialsData, adding no members.
 */
namespace Bill.Models.Magasin
{
    using Bill.Models.Referentials;
    using Bill.Services.Http;

    public class MajMagasinResponse : GenericResponseWithCRC<ReferentialsData>
    {} 
}
