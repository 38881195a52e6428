/*
 * Platform media service with a single initialization call.
 */
namespace Bill.Services.Abstract
{
    public interface IMediaService
    {
        void Initialize();
    }
}
