namespace VelraDor.Utils
{
    public static class AppConstant
    {
        /// <summary>Digits of the user's PIN and of the device PIN.</summary>
        public const int PIN_SIZE = 4;
    }
}
