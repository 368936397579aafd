/*
 * Tests text handling that needs no database or network. They cover how Common.ValidMobile
 * rewrites numbers to the 966-prefixed form, how Common.MessageCount splits text into parts, and
 * how DataInfo.arabicMesge and Api.StrToHex treat Latin and Arabic input.
 */
using FenveRen.App_code;
using Xunit;

namespace FenveRen.Tests
{
    public class TextTests
    {
        /// <summary>
        /// Local prefixes 0, 00966, +966 or none all end as 966 plus nine digits. Another
        /// twelve-digit number is kept as it is, and a five-digit one gives an empty string.
        /// </summary>
        [Theory]
        [InlineData("0512345678", "966512345678")]
        [InlineData("00966512345678", "966512345678")]
        [InlineData("+966512345678", "966512345678")]
        [InlineData("512345678", "966512345678")]
        [InlineData("201001234567", "201001234567")]
        [InlineData("12345", "")]
        public void ValidMobile_normalises_each_prefix_and_refuses_a_short_number(string given, string expected)
        {
            Assert.Equal(expected, Common.ValidMobile(given));
        }

        [Fact]
        public void MessageCount_counts_latin_and_arabic_parts_with_new_lines()
        {
            // 160 Latin letters fit one part, but 293 need three, so later parts hold fewer. 159
            // letters plus a new line make two, so a new line counts as more than one character.
            // For Arabic, 70 letters fit one part and 71 need two.
            Assert.Equal(1, Common.MessageCount(new string('a', 160)));
            Assert.Equal(2, Common.MessageCount(new string('a', 159) + "\n"));
            Assert.Equal(3, Common.MessageCount(new string('a', 293)));
            Assert.Equal(1, Common.MessageCount(new string('س', 70)));
            Assert.Equal(2, Common.MessageCount(new string('س', 71)));
            Assert.Equal(2, Common.MessageCount(new string('س', 69) + "\n"));
        }

        [Fact]
        public void ArabicMesge_tells_arabic_and_StrToHex_writes_four_hex_digits_a_char()
        {
            DataInfo info = new DataInfo();
            Assert.Equal(1, info.arabicMesge("hello سلام"));
            Assert.Equal(0, info.arabicMesge("hello"));
            // Each char becomes its UTF-16 code in four hex digits: 'A' is 0041, so four Arabic
            // letters give sixteen digits.
            Assert.Equal("0041", new Api().StrToHex("A"));
            Assert.Equal("0633064406270645", new Api().StrToHex("سلام"));
        }
    }
}
