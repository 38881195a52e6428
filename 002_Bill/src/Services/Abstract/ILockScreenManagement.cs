/*
 * Platform hook that turns screen-lock prevention on or off.
 */
namespace Bill.Services.Abstract
{
    public interface ILockScreenManagement
    {
        void PreventLockScreen(bool value);
    }
}
