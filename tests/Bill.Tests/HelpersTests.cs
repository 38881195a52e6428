/*
 * Checks the phone-number and postal-code validators against sample inputs, each row giving the
 * expected verdict.
 */
using Bill.Helpers;
using Xunit;

namespace Bill.Tests
{
    public class HelpersTests
    {
        /// <summary>
        /// Both 0612345678 and +33612345678 pass, and an empty value passes only when it is not
        /// mandatory. A short number and one with a letter fail.
        /// </summary>
        [Theory]
        [InlineData("0612345678", true, true)]
        [InlineData("+33612345678", true, true)]
        [InlineData("", true, false)]
        [InlineData("", false, true)]
        [InlineData("061234", true, false)]
        [InlineData("a612345678", true, false)]
        public void PhoneNumberValidation(string input, bool mandatory, bool expected)
            => Assert.Equal(expected, PhoneHelper.Validate(input, mandatory));

        /// <summary>
        /// Surrounding spaces are accepted, but three digits or a hyphen make the postal code fail.
        /// </summary>
        [Theory]
        [InlineData(" 75001 ", true)]
        [InlineData("750", false)]
        [InlineData("75-001", false)]
        public void PostalCodeValidation(string input, bool expected)
            => Assert.Equal(expected, PostalCodeHelper.Validate(input, true));
    }
}
