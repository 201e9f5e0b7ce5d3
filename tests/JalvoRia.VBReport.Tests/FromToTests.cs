/*
 * Checks FromTo, which parses page-selection text such as "1-3,5" and answers Check for each page
 * in one pass. It also checks the Tools rounding helpers Round5 and Round9 against worked values.
 */
using JalvoRia.VBReport;
using Xunit;

namespace JalvoRia.VBReport.Tests
{
	public class FromToTests
	{
		[Fact]
		public void RangesAndSinglePagesSelectTheirPages()
		{
			var fromTo = new FromTo("1-3,5");
			// The array is indexed by page number, so slot 0 is padding: pages 1 to 3 and 5 are
			// selected, and pages 4 and 6 are not.
			bool[] expected = { false, true, true, true, false, true, false };
			for (int page = 1; page <= 6; page++)
				Assert.Equal(expected[page], fromTo.Check(page));
		}

		[Fact]
		public void AllPagesTextSelectsEveryPage()
		{
			var fromTo = new FromTo("1-99999999");
			Assert.True(fromTo.Check(1));
			Assert.True(fromTo.Check(99999999));
			// One past the end is rejected, so the upper bound of a range is inclusive and nothing
			// beyond it is selected.
			Assert.False(fromTo.Check(100000000));
		}

		[Theory]
		[InlineData("")]
		[InlineData("abc")]
		[InlineData("5-2")]
		[InlineData("0")]
		public void TextThatSelectsNothing(string text)
		{
			var fromTo = new FromTo(text);
			for (int page = 1; page <= 6; page++)
				Assert.False(fromTo.Check(page));
		}

		[Fact]
		public void FirstRewindsAnAscendingPass()
		{
			var fromTo = new FromTo("2,4");
			Assert.True(fromTo.Check(2));
			Assert.True(fromTo.Check(4));
			// Once 4 has been checked, asking for 2 again gives false, so Check only moves forward
			// until First rewinds the pass.
			Assert.False(fromTo.Check(2));
			fromTo.First();
			Assert.True(fromTo.Check(2));
		}
	}

	public class ToolsTests
	{
		[Fact]
		public void Round5RoundsHalfUp()
		{
			// The expected values match rounding the quotient half away from zero: 1008/72 is
			// exactly 14, 3/2 = 1.5 gives 2, 2.9/2 = 1.45 gives 1, and -3/2 = -1.5 gives -2.
			Assert.Equal(14, Tools.Round5(1008, 72));
			Assert.Equal(2, Tools.Round5(3, 2));
			Assert.Equal(1, Tools.Round5(2.9, 2));
			Assert.Equal(-2, Tools.Round5(-3, 2));
		}

		[Fact]
		public void Round9RoundsUpFromNineTenths()
		{
			// With a divisor of 1, 1.8 stays at 1 and 1.9 reaches 2; 9600/96 is exactly 100.
			Assert.Equal(1, Tools.Round9(1.8, 1));
			Assert.Equal(2, Tools.Round9(1.9, 1));
			Assert.Equal(100, Tools.Round9(9600, 96));
		}
	}
}
