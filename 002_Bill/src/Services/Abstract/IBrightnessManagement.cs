/*
 * Platform hook that forces screen brightness to full or back to normal.
 */
namespace Bill.Services.Abstract
{
    public interface IBrightnessManagement
    {
        void ForceBrightnessFull();
        void ForceBrightnessNormal();
    }
}
