/*
 * Carries an encoded PIN and a byte mapping together with callbacks to run on success or on a
 * failure.
 */
using System;
using System.Collections.Generic;
using VelraDor.Model;

namespace Bill.Services.PaiementMobile
{
    public class PaiementMobileAuthenticationResult
    {
        public List<byte> EncodedPin { get; set; }
        public List<byte> Mapping { get; set; }
        public Action ActionOnSuccess { get; set; }
        public Action<Failure> ActionOnError { get; set; }
    }
}
