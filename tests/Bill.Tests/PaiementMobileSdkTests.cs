/*
 * Checks the payment SDK's pieces one by one: PIN entry through the shuffled keypad, device PIN
 * blocks, request signing with the device key, the wallet state derived from the platform's
 * status, and how refusal bodies are read. PIN blocks are encrypted under Payment.PublicKey and
 * decoded with Payment.ReadPinBlock to compare digits. Each test starts from a reset app state.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BillServer;
using VelraDor.EntryPoint;
using VelraDor.Model;
using VelraDor.Utils;
using Xamarin.Forms;
using Xunit;

namespace Bill.Tests
{
    public class PaiementMobileSdkTests
    {
        public PaiementMobileSdkTests()
        {
            AppWorld.Fresh();
        }

        [Fact]
        public void PinTypedOnTheShuffledKeypadReachesThePlatformInItsBlock()
        {
            var sdk = new VelraDorSdk(BuildEnvironment.MOCK);
            var mapping = sdk.GetKeyboardMapping();
            // The keypad is shuffled, so the digit d is sent as mapping[d]. ReadPin turns the sent
            // bytes back into the PIN using the same mapping.
            var typed = "2580".Select(d => mapping[d - '0']).ToList();

            var block = SecurityUtils.GetEncryptPinBlock(sdk.ReadPin(typed, mapping), Payment.PublicKey);

            // The block built from the read PIN decodes back to 2580.
            Assert.Equal("2580", Payment.ReadPinBlock(block));
            // Asking for a new mapping invalidates the old one, so the same bytes and old mapping
            // now give null.
            sdk.GetKeyboardMapping();
            Assert.Null(sdk.ReadPin(typed, mapping));
        }

        [Fact]
        public void DevicePinBlockFrom003ReadsBackTheSameDevicePin()
        {
            var keys = DependencyService.Get<VelraDor.PlatformSpecific.IPlatformEncryptionKeyHelper>();
            // A PIN key must exist before a device PIN and its blocks can be made.
            keys.CreatePinKey();
            var devicePin = keys.CreateFingerPin();

            var first = keys.GetFingerPinBlock(Payment.PublicKey, devicePin);
            var second = keys.GetFingerPinBlock(Payment.PublicKey, devicePin);

            // Two blocks from the same device PIN differ, yet both decode to the same four digits,
            // so a block cannot be compared with another to find the PIN.
            Assert.NotEqual(first, second);
            Assert.Matches("^[0-9]{4}$", Payment.ReadPinBlock(first));
            Assert.Equal(Payment.ReadPinBlock(first), Payment.ReadPinBlock(second));
        }

        [Fact]
        public void RequestSignedBy003IsVerifiedWithTheDeviceKey()
        {
            var keys = DependencyService.Get<VelraDor.PlatformSpecific.IPlatformEncryptionKeyHelper>();
            keys.CreatePinKey();
            const string request = "POST wallet/state\nfingerprint\n{\"CardNumber\":\"1234\"}";

            // The signature arrives as base64 and is checked as RSA PKCS#1 v1.5 over SHA-256 of
            // the request's UTF-8 bytes.
            var signature = Convert.FromBase64String(keys.SignBase64(request));

            using var deviceKey = RSA.Create();
            // The device's public key is exported in SubjectPublicKeyInfo form.
            deviceKey.ImportSubjectPublicKeyInfo(keys.GetPublicServerKeyAsByteArray(), out _);
            Assert.True(deviceKey.VerifyData(Encoding.UTF8.GetBytes(request), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            // A single added space makes verification fail, so the whole request text is covered
            // by the signature.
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
            // No wallet gives noPwdWalletRequested, and an unpaired wallet or a missing device PIN
            // gives pinWalletRequested. A paired wallet with no payment method gives
            // activationWalletTokenRequested. A blocked wallet gives isWalletConnected even with a
            // method, and two methods give Ready.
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
