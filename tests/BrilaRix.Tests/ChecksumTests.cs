using System;
using BrilaRix.Model.LabelNs;
using BrilaRix.PrintDoc.Barcodes;
using Xunit;

namespace BrilaRix.Tests
{
    // Barcode check digits: the encoders the linear barcode generator picks from, and the
    // check-digit generator behind the default encoder.
    public class ChecksumTests
    {
        /// <summary>
        /// Sets only symbology, checksum type and caption; the Codabar tests add start and stop
        /// characters themselves.
        /// </summary>
        private static BarcodeItem Item(BarcodeSymbology symbology, ChecksumType checksum, string caption)
        {
            return new BarcodeItem { Symbology = symbology, ChecksumType = checksum, Caption = caption };
        }

        [Fact]
        public void EncodersAppendTheCheckCharacters()
        {
            Assert.Equal("CODE39W", new Code39ChecksumEncoder().GetDataWithChecksum(Item(BarcodeSymbology.Code39, ChecksumType.Mod43, "CODE39")));
            // Code 93 adds two check characters after the data, not one.
            Assert.Equal("TEST93+6", new Code93ChecksumEncoder().GetDataWithChecksum(Item(BarcodeSymbology.Code93, ChecksumType.TwoCode47, "TEST93")));
            // Start A (16) + 1 + 2 + 3 + 4 + stop B (17) = 43; 43 mod 16 = 11; 16 - 11 = 5
            var codabar = Item(BarcodeSymbology.Codabar, ChecksumType.Mod16, "1234");
            codabar.StartPrefix = "A";
            codabar.StopPrefix = "B";
            // The start and stop characters count in the sum but are not part of the returned
            // data.
            Assert.Equal("12345", new CodabarChecksumEncoder().GetDataWithChecksum(codabar));
        }

        [Fact]
        public void FullAsciiEncodersCheckTheShiftedForm()
        {
            // "a" is "+A" in Code 39 Full ASCII: 41 + 10 = 51, 51 mod 43 = 8
            Assert.Equal("a8", new Code39ExtendedChecksumEncoder().GetDataWithChecksum(Item(BarcodeSymbology.Code39Extended, ChecksumType.Mod43, "a")));
            // Encode leaves characters that are already in the Code 39 set as they are and
            // replaces only the others, so '$' becomes "/D".
            Assert.Equal("A/DB", Code39ExtendedChecksumEncoder.Encode("A$B"));
            // "ab" is (+)A(+)B in Code 93; the check characters are taken over "dAdB"
            Assert.Equal("dAdB", Code93ExtendedChecksumEncoder.Encode("ab"));
            // The returned data keeps the caption "ab" as typed; only the two check characters are
            // computed over the shifted form.
            Assert.Equal("abZ%", new Code93ExtendedChecksumEncoder().GetDataWithChecksum(Item(BarcodeSymbology.Code93Extended, ChecksumType.TwoCode47, "ab")));
        }

        [Fact]
        public void EncodersClaimOnlyTheirSymbologyAndChecksum()
        {
            // A matching symbology is not enough: each encoder also needs its own checksum type,
            // and a plain encoder must not take an extended symbology.
            Assert.False(new Code39ChecksumEncoder().IsSupported(Item(BarcodeSymbology.Code39Extended, ChecksumType.Mod43, "A")));
            Assert.False(new Code39ExtendedChecksumEncoder().IsSupported(Item(BarcodeSymbology.Code39Extended, ChecksumType.None, "A")));
            Assert.True(new Code93ExtendedChecksumEncoder().IsSupported(Item(BarcodeSymbology.Code93Extended, ChecksumType.TwoCode47, "A")));
            Assert.False(new Code93ChecksumEncoder().IsSupported(Item(BarcodeSymbology.Code93Extended, ChecksumType.TwoCode47, "A")));
            Assert.False(new CodabarChecksumEncoder().IsSupported(Item(BarcodeSymbology.Codabar, ChecksumType.Mod43, "1")));
        }

        [Fact]
        public void CodabarRemainderZeroGivesCheckZero()
        {
            // A (16) + "-" (10) + "6" (6) + A (16) = 48, 48 mod 16 = 0: the check is 0, not 16
            var item = Item(BarcodeSymbology.Codabar, ChecksumType.Mod16, "-6");
            item.StartPrefix = "A";
            item.StopPrefix = "A";
            Assert.Equal("-60", new CodabarChecksumEncoder().GetDataWithChecksum(item));
        }

        [Fact]
        public void DefaultEncoderUsesTheCheckDigitGenerator()
        {
            var encoder = new DefaultChecksumEncoder();

            var code39 = Item(BarcodeSymbology.Code39, ChecksumType.Mod43, "CODE39");
            Assert.True(encoder.IsSupported(code39));
            Assert.Equal("CODE39W", encoder.GetDataWithChecksum(code39));

            // 104 + 33*1 + 34*2 + 35*3 = 310, 310 mod 103 = 1
            var code128 = Item(BarcodeSymbology.Code128B, ChecksumType.Mod103, "ABC");
            Assert.True(encoder.IsSupported(code128));
            Assert.Equal("ABC1", encoder.GetDataWithChecksum(code128));

            var code93 = Item(BarcodeSymbology.Code93, ChecksumType.TwoCode47, "TEST93");
            Assert.Equal("TEST93+6", encoder.GetDataWithChecksum(code93));

            // Mod103 is accepted only with a Code 128 symbology, and an item with no checksum gets
            // no encoder.
            Assert.False(encoder.IsSupported(Item(BarcodeSymbology.Code39, ChecksumType.Mod103, "A")));
            Assert.False(encoder.IsSupported(Item(BarcodeSymbology.QrCode, ChecksumType.None, "A")));
        }

        [Fact]
        public void CharactersOutsideTheSetAreRejected()
        {
            // Called directly, the generator rejects characters outside the base sets; only the
            // extended encoders shift such characters first.
            Assert.Throws<ArgumentException>(() => CheckDigitGenerator.GetMod43CheckDigit("ab"));
            Assert.Throws<ArgumentException>(() => CheckDigitGenerator.GetCode93CheckDigits("a*"));
        }
    }
}
