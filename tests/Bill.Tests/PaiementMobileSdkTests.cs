using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using VelraDor.Droid;
using VelraDor.EntryPoint;
using VelraDor.Model;
using VelraDor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Bill.Tests
{
    public class PaiementMobileSdkTests
    {
        public PaiementMobileSdkTests()
        {
            Device.PlatformServices = DispatchProxy.Create<IPlatformServices, FormsOffDevice>();
            SDKDroidSpecific.Initialize();
        }

        // Until the Forms platform stand-in (Forms.Init) is in the build: DependencyService only asks the platform for the assemblies.
        public class FormsOffDevice : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => AppDomain.CurrentDomain.GetAssemblies();
        }

        /// <summary>Reads a PIN block as the payment platform does: RSA-OAEP(SHA-256), then ISO 9564 format 1.</summary>
        private static string PlatformReadsPinBlock(RSA platform, string pinBlock)
        {
            var block = platform.Decrypt(Convert.FromBase64String(pinBlock), RSAEncryptionPadding.OaepSHA256);
            var nibbles = block.SelectMany(b => new[] { b >> 4, b & 0xF }).ToArray();
            Assert.Equal(1, nibbles[0]);
            return string.Concat(nibbles.Skip(2).Take(nibbles[1]));
        }

        [Fact]
        public void PinTypedOnTheShuffledKeypadReachesThePlatformInItsBlock()
        {
            var sdk = new VelraDorSdk(BuildEnvironment.MOCK);
            var mapping = sdk.GetKeyboardMapping();
            var typed = "2580".Select(d => mapping[d - '0']).ToList();
            using var platform = RSA.Create(2048);

            var block = SecurityUtils.GetEncryptPinBlock(sdk.ReadPin(typed, mapping), Convert.ToBase64String(platform.ExportSubjectPublicKeyInfo()));

            Assert.Equal("2580", PlatformReadsPinBlock(platform, block));
            sdk.GetKeyboardMapping();
            Assert.Null(sdk.ReadPin(typed, mapping));
        }

        [Fact]
        public void DevicePinBlockFrom003ReadsBackTheSameDevicePin()
        {
            var keys = DependencyService.Get<VelraDor.PlatformSpecific.IPlatformEncryptionKeyHelper>();
            keys.CreatePinKey();
            var devicePin = keys.CreateFingerPin();
            using var platform = RSA.Create(2048);
            var platformKey = Convert.ToBase64String(platform.ExportSubjectPublicKeyInfo());

            var first = keys.GetFingerPinBlock(platformKey, devicePin);
            var second = keys.GetFingerPinBlock(platformKey, devicePin);

            Assert.NotEqual(first, second);
            Assert.Matches("^[0-9]{4}$", PlatformReadsPinBlock(platform, first));
            Assert.Equal(PlatformReadsPinBlock(platform, first), PlatformReadsPinBlock(platform, second));
        }

        [Fact]
        public void RequestSignedBy003IsVerifiedWithTheDeviceKey()
        {
            var keys = DependencyService.Get<VelraDor.PlatformSpecific.IPlatformEncryptionKeyHelper>();
            keys.CreatePinKey();
            const string request = "POST wallet/state\nfingerprint\n{\"CardNumber\":\"1234\"}";

            var signature = Convert.FromBase64String(keys.SignBase64(request));

            using var deviceKey = RSA.Create();
            deviceKey.ImportSubjectPublicKeyInfo(keys.GetPublicServerKeyAsByteArray(), out _);
            Assert.True(deviceKey.VerifyData(Encoding.UTF8.GetBytes(request), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            Assert.False(deviceKey.VerifyData(Encoding.UTF8.GetBytes(request + " "), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        [Theory]
        [InlineData(false, false, false, 0, true, WalletState.noPwdWalletRequested)]
        [InlineData(true, false, false, 1, true, WalletState.pinWalletRequested)]
        [InlineData(true, true, false, 1, false, WalletState.pinWalletRequested)]
        [InlineData(true, true, false, 0, true, WalletState.activationWalletTokenRequested)]
        [InlineData(true, true, true, 1, true, WalletState.isWalletConnected)]
        [InlineData(true, true, false, 2, true, WalletState.Ready)]
        public void WalletStateFollowsWhatThePlatformKnows(bool exists, bool paired, bool blocked, int payMethods, bool hasDevicePin, WalletState expected)
        {
            var status = new WalletStatus { Exists = exists, Paired = paired, Blocked = blocked, PayMethodCount = payMethods };
            Assert.Equal(expected, status.ToWalletState(hasDevicePin));
        }

        [Theory]
        [InlineData("{\"Failure\":\"WalletBlocked\"}", Failure.WalletBlocked)]
        [InlineData("{\"Failure\":\"REJECTED_BY_THE_BANK\"}", Failure.REJECTED_BY_THE_BANK)]
        [InlineData("{\"Failure\":\"Unheard\"}", Failure.SystemError)]
        [InlineData("<html>502</html>", Failure.SystemError)]
        public void PlatformRefusalBecomesItsFailure(string body, Failure expected)
            => Assert.Equal(expected, PlatformClient.ReadFailure(body));
    }
}
