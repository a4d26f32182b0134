/*
 * Checks that ReadTxt gives back the first line that WriteTxt stored, and an empty string once the
 * file is gone.
 */
using System.IO;
using Xunit;

namespace mdf_md5.Tests
{
    public class TextFileTests
    {
        [Fact]
        public void WriteTxtThenReadTxtGivesTheFirstLine()
        {
            string file = Path.GetTempFileName();
            ProcessHelper.WriteTxt(file, "first line\nsecond line");
            Assert.Equal("first line", ProcessHelper.ReadTxt(file));
            File.Delete(file);
            Assert.Equal("", ProcessHelper.ReadTxt(file));
        }
    }
}
