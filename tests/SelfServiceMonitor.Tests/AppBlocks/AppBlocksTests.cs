/*
 * Pins the behaviour of the shared AppBlocks helpers with fixed inputs: check digits,
 * gzip-plus-Base64 compression, a domain-keyed cache with expiry, and DES-encrypted URL strings.
 * Each test stands alone and builds its own objects.
 */
using System;
using System.Threading;
using TALMEVIO.AppBlocks.BCLExtensionMethods;
using TALMEVIO.AppBlocks.Cache;
using TALMEVIO.AppBlocks.Compression;
using TALMEVIO.AppBlocks.Encryption;
using Xunit;

namespace SelfServiceMonitor.Tests.AppBlocks
{
    public class AppBlocksTests
    {
        private enum Domain { Stores, Users }

        [Fact]
        public void CheckDigits_Modulus10AndEan13()
        {
            // The Luhn sum gives 3: doubling every second digit of 7992739871 from the right and
            // adding the digits makes 67, and 67 + 3 reaches 70.
            Assert.Equal(3, "7992739871".GetModulus10CheckDigit());
            Assert.True("79927398713".IsModulus10Valid());
            Assert.False("79927398710".IsModulus10Valid());
            // Letters are accepted, but '#' is refused with ArgumentException.
            Assert.Equal(9, "AB12".GetModulus10CheckDigit());
            Assert.True("AB129".IsModulus10Valid());
            // With weights 1 and 3 from the left, 4+0+3+1+3+9 = 20 and 3×(0+6+8+3+3+3) = 69 add up
            // to 89, so 1 completes 90.
            Assert.Equal(1, "400638133393".GetEan13CheckDigit());
            Assert.Throws<ArgumentException>(() => "12#4".GetModulus10CheckDigit());
        }

        [Fact]
        public void Compression_RoundTripsThroughGzipAndBase64()
        {
            var text = string.Concat(System.Linq.Enumerable.Repeat("POSLog line æøå ", 200));
            var compressed = TALMEVIOCompress.GzipAndBase64Compress(text);
            Assert.True(compressed.Length < text.Length);
            Assert.Equal(text, TALMEVIOCompress.Base64AndGunzipDecompress(compressed));
            Assert.Equal(text, TALMEVIOCompress.Base64AndGunzipDecompressWithEstimate(compressed, 10));
        }

        [Fact]
        public void Cache_KeepsDomainsApartOverwritesOnRequestAndExpires()
        {
            var cache = new TALMEVIOCache<Domain, string>();
            cache.AddToCache(Domain.Stores, "k", "first", 60);
            // Without the overwrite flag, a second add under the same key keeps the first value.
            cache.AddToCache(Domain.Stores, "k", "second", 60);
            Assert.Equal("first", cache.GetFromCache(Domain.Stores, "k"));
            cache.AddToCache(Domain.Stores, "k", "second", 60, true);
            Assert.Equal("second", cache.GetFromCache(Domain.Stores, "k"));
            Assert.Null(cache.GetFromCache(Domain.Users, "k"));

            // A lifetime of 0 seconds has lapsed after the 20 ms sleep, so the Users domain lists
            // no keys.
            cache.AddToCache(Domain.Users, "short", "gone", 0);
            Thread.Sleep(20);
            Assert.Empty(cache.GetAllKeysFromCacheByDomain(Domain.Users));
            cache.RemoveFromCache(Domain.Stores, "k");
            Assert.Null(cache.GetFromCache(Domain.Stores, "k"));
        }

        [Fact]
        public void SecureUrl_DecryptsWithTheSameCodeOnly()
        {
            var encrypted = SecureUrl.DESEncrypt("store=42&pos=7", "abcdefgh");
            Assert.NotEqual("store=42&pos=7", encrypted);
            Assert.Equal("store=42&pos=7", SecureUrl.DESDecrypt(encrypted, "abcdefgh"));
            // The ten-character code is refused with ArgumentException, while the eight-character
            // one works.
            Assert.Throws<ArgumentException>(() => SecureUrl.DESEncrypt("x", "abcdefgh12"));
            // A wrong code of the right length gives this message string rather than an exception.
            Assert.Equal("String can not be decrypted.", SecureUrl.DESDecrypt(encrypted, "zyxwvuts"));
        }
    }
}
