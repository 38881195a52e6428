/*
 * Checks whether notifications are enabled and opens the system settings.
 */
namespace Bill.Services.Abstract
{
    public interface INotificationConfiguration
    {
        bool IsNotificationEnabled();

        void GoToSetting();
    }
}
