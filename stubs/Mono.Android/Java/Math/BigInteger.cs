// Stand-in for Mono.Android's Java.Math.BigInteger.
namespace Java.Math
{
    public partial class BigInteger
    {
        public static BigInteger One { get; } = new BigInteger(1);

        internal System.Numerics.BigInteger Value { get; }

        /// <summary>
        /// Unlike Java's, no constructor is public.
        /// </summary>
        internal BigInteger(long value)
        {
            Value = value;
        }
    }
}
