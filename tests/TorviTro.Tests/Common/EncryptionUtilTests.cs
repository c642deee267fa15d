/*
 * Checks that EncryptionUtil round-trips text, non-ASCII characters included, only under the key
 * it was encrypted with.
 */
using System.Security.Cryptography;
using TorviTroCommon.Common.Encryption;
using Xunit;

namespace TorviTro.Tests.Common
{
    public class EncryptionUtilTests
    {
        [Fact]
        public void TextReadsBackOnlyWithItsKey()
        {
            var secret = EncryptionUtil.Encrypt("<Map>密码 123</Map>", "key-1");

            Assert.DoesNotContain("123", secret);
            Assert.Equal("<Map>密码 123</Map>", EncryptionUtil.Decrypt(secret, "key-1"));
            // ThrowsAny also accepts subclasses of CryptographicException, so any such failure
            // from the wrong key passes.
            Assert.ThrowsAny<CryptographicException>(() => EncryptionUtil.Decrypt(secret, "key-2"));
        }
    }
}
