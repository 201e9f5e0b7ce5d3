using JalvoRia.VBReport;
using Xunit;

namespace JalvoRia.VBReport.Tests
{
	public class UVSStringTests
	{
		// 葛 + IVS (U+E0100), 𠮷 (surrogate pair), 辻 + VS1 (U+FE00), then a line break
		private const string Text = "a葛\U000E0100𠮷辻\uFE00\nz";

		[Fact]
		public void VariationSequencesCountAsOneElement()
		{
			var s = new UVSString(Text);
			Assert.Equal(6, s.Length);
			Assert.True(s.IsContainedUVS());
			Assert.Equal(0x20BB7u, s[2]);
			Assert.Equal(new uint[] { 0x845B, 0xE0100 }, UVSString.GetCodeWithUVS(s[1]));
			Assert.Equal(new uint[] { 0x8FBB, 0xFE00 }, UVSString.GetCodeWithUVS(s[3]));
			Assert.Equal("葛\U000E0100", UVSString.ConvertFromUtf32(s[1]));
			Assert.Equal(4, s.IndexOf('\n'));
			Assert.Equal("辻\uFE00\n", s.Substring(3, 2).ToString());
			Assert.Equal("z", s.Substring(5).ToString());
			Assert.False(s.Substring(2, 1).IsContainedUVS());
			Assert.Equal(Text, s.ToString());
		}

		[Fact]
		public void JoiningKeepsTheLeftOperandAndTheSelectors()
		{
			var s = new UVSString("x");
			var joined = s + 0x845B + "\U000E0100b";
			Assert.Equal(1, s.Length);
			Assert.Equal(3, joined.Length);
			Assert.Equal("x葛\U000E0100b", joined.ToString());
			// a selector with nothing before it stays an element of its own
			Assert.Equal(0xFE00u, new UVSString("\uFE00")[0]);
		}
	}
}
