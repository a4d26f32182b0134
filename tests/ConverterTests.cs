/*
 * Tests the converter calls against real ffmpeg output. Make builds small inputs from the lavfi
 * testsrc source in a temp folder, and each test reads back duration, rounded frame rate or frame
 * size through ProcessHelper. ProcessExecutorKillsAProgramPastItsLimit needs a sleep program on
 * the path.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace mdf_md5.Tests
{
    public class ConverterTests
    {
        private static readonly string folder = Path.Combine(Path.GetTempPath(), "mdf_md5_tests");

        // Makes a test file with the converter: a 3 s testsrc video, or one frame of it as an image.
        private static string Make(string name, string source, string length = "-t 3")
        {
            string file = Path.Combine(folder, name);
            Directory.CreateDirectory(folder);
            string standardOutput, standardError;
            // -y lets reruns overwrite earlier files. For example, Make("duration.mp4",
            // "testsrc=size=320x240:rate=25") runs "-y -f lavfi -i testsrc=size=320x240:rate=25 -t
            // 3 -pix_fmt yuv420p" plus the path. The result is not checked, so a failed build
            // shows up in the reading test.
            ProcessHelper.Process("-y -f lavfi -i " + source + " " + length + " -pix_fmt yuv420p " + file, out standardOutput, out standardError);
            return file;
        }

        [Fact]
        public void ProcessRunsTheConverter()
        {
            string standardOutput, standardError;
            ProcessHelper.Process("-version", out standardOutput, out standardError);
            Assert.Contains("ffmpeg version", standardOutput);
        }

        [Fact]
        public void ProcessExecutorKillsAProgramPastItsLimit()
        {
            Stopwatch watch = Stopwatch.StartNew();
            string standardOutput, standardError;
            using (ProcessExecutor executor = new ProcessExecutor("sleep", "30", 500))
            {
                executor.Execute(out standardOutput, out standardError);
            }
            // Ten seconds lies far under the 30 s sleep, so a pass shows that the 500 ms limit
            // ended it.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10));
        }

        [Fact]
        public void GetVideoDurationGivesTheLength()
        {
            Assert.Equal("00:00:03", ProcessHelper.GetVideoDuration(Make("duration.mp4", "testsrc=size=320x240:rate=25")));
        }

        [Fact]
        public void GetVdioFpsRoundsTheRate()
        {
            Assert.Equal("25", ProcessHelper.GetVdioFps(Make("fps25.mp4", "testsrc=size=320x240:rate=25")));
            // 30000/1001 is about 29.97 frames a second, which is expected back as "30".
            Assert.Equal("30", ProcessHelper.GetVdioFps(Make("fps2997.mp4", "testsrc=size=320x240:rate=30000/1001")));
        }

        [Fact]
        public void GetVideoInfoGivesTheFrameSizeOfEachVideo()
        {
            string large = Make("large.mp4", "testsrc=size=320x240:rate=25");
            string small = Make("small.mp4", "testsrc=size=160x120:rate=25");
            // GetVideoInfo grabs its frame into this folder, which Main otherwise creates.
            Directory.CreateDirectory("temporarypic");
            // Both within one second: the second grab has the same name as the first.
            VideoEntity first = ProcessHelper.GetVideoInfo("1", large);
            VideoEntity second = ProcessHelper.GetVideoInfo("1", small);
            // Checking both sizes together shows that the second call read the small video and not
            // the frame left by the first.
            Assert.Equal(new[] { 320, 240, 160, 120 }, new[] { first.Width, first.Height, second.Width, second.Height });
        }

        [Fact]
        public void GetVideoInfoGivesTheSizeOfAnImage()
        {
            VideoEntity entity = ProcessHelper.GetVideoInfo("2", Make("image.png", "testsrc=size=200x100", "-frames:v 1"));
            Assert.Equal(new[] { 200, 100 }, new[] { entity.Width, entity.Height });
        }
    }
}
