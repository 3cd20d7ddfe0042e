using KioskWinAppV2.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kiosk.Tests
{
    public class CardNumberTests
    {
        [Fact]
        public void Gate_lets_one_read_run_and_holds_the_same_card_for_its_interval()
        {
            var gate = new CardReadGate(sameCardMinIntervalMs: 300);
            Assert.True(gate.TryBegin("A1B2C3"));
            Assert.False(gate.TryBegin("FFFF01"));
            gate.End("A1B2C3");
            Assert.False(gate.TryBegin(" A1B2C3 "));
            Assert.True(gate.TryBegin("FFFF01"));
            gate.End("FFFF01");
            Thread.Sleep(350);
            Assert.True(gate.TryBegin("A1B2C3"));
        }

        [Fact]
        public void Gate_frees_itself_from_a_read_that_never_ended()
        {
            var gate = new CardReadGate(sameCardMinIntervalMs: 300, staleBusyMs: 200);
            Assert.True(gate.TryBegin("A1B2C3"));
            Thread.Sleep(250);
            Assert.True(gate.TryBegin("FFFF01"));
        }

        [Theory]
        [InlineData("NO:00A1B2C3\r\n", "00A1B2C3")]
        [InlineData("\u0002 0a1b2c3d \u0003", "0a1b2c3d")]
        [InlineData("XY12AB", "XY12AB")]
        [InlineData("XYZ12345G", "XYZ12345G")]
        [InlineData(null, "")]
        public void Usb88_number_drops_a_reader_prefix_and_control_characters(string raw, string expected)
        {
            Assert.Equal(expected, Usb88CardNumber.Normalize(raw));
        }
    }
}
