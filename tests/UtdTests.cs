/*
 * Runs utd.exe and checks its output, its files and its saved settings. Each download test first
 * writes Site replies for the listing pages, the details API, the video cache and keepvid. It then
 * runs utd through that site and checks the videos and the .cvt and .ph markers in the Index
 * folder.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace tests
{
    public class UtdTests
    {
        private const string Listing = "http://youtube.com/profile_videos?user=Tester";

        /// <summary>
        /// The reply has no length or description, so GetVideo reads those as 0 and empty.
        /// </summary>
        private static string Details(string id, string title)
        {
            return "<ut_response status=\"ok\"><video_details><title>" + title + "</title><author>Tester</author>"
                + "<url>http://www.youtube.com/watch?v=" + id + "</url><channel_list><channel>Music</channel></channel_list>"
                + "</video_details></ut_response>";
        }

        /// <summary>
        /// This must match the URL that YouTube.GetVideo builds; these ids contain nothing that
        /// Uri.EscapeDataString would change.
        /// </summary>
        private static string DetailsUrl(string developerId, string id)
        {
            return "http://www.youtube.com/api2_rest?method=youtube.videos.get_details&dev_id=" + developerId + "&video_id=" + id;
        }

        [Fact]
        public void OneArgumentPrintsTheUsageAndCreatesNoFolder()
        {
            string work = Run.NewFolder();

            string output = Run.Program(work, "utd.exe", "Tester");

            Assert.Contains("Usage: utd.exe foldername rooturl", output);
            Assert.Empty(Directory.GetFileSystemEntries(work));
        }

        [Fact]
        public void BatchDownloadsEveryPageAndReportsWhatFailed()
        {
            using (Site site = new Site())
            {
                // vidC and vidD appear only on page 2, so their index files show that utd went on
                // past page 1.
                site.Put(Listing + "&page=1", "<a href=\"/watch?v=vidA\">Ignored</a><a href=\"/watch?v=vidB\">Plain Title</a><a href=\"?page=2\">Next</a>");
                site.Put(Listing + "&page=2", "<a href=\"/watch?v=vidC\">Fallback Clip</a><a href=\"/watch?v=vidD\">Lost Clip</a>");
                // Only vidA has details, under the default developer id; vidB and vidC have none,
                // so their files take the link text as their names.
                site.Put(DetailsUrl("YOUR_YOUTUBE_DEVELOPER_ID", "vidA"), Details("vidA", "A/B: Part 1"));
                site.Put("http://cache.googlevideo.com/get_video?video_id=vidA", "A-data");
                site.Put("http://cache.googlevideo.com/get_video?video_id=vidB", "B-data");
                // vidC has no file at the usual cache URL, so it can only be found through
                // keepvid, whose link points to another cache host; vidD has neither and must
                // fail.
                site.Put("http://megaupload.net/keepvid.php?url=http%3a%2f%2fyoutube.com%2fwatch%3fv%3dvidC",
                    "<a href=\"http://v1.cache.googlevideo.com/get_video?video_id=vidC\">Download</a>");
                site.Put("http://v1.cache.googlevideo.com/get_video?video_id=vidC", "C-data");
                string work = Run.NewFolder();

                string output = Run.Program(work, "utd.exe", "Tester \"" + Listing + "\"", site);

                string named = Path.Combine(work, "Tester");
                // The title "A/B: Part 1" must become the file name "A%B- Part 1", with '/' turned
                // to '%' and ':' to '-'.
                Assert.Equal("A-data", File.ReadAllText(Path.Combine(named, "A%B- Part 1.flv")));
                Assert.Equal("B-data", File.ReadAllText(Path.Combine(named, "Plain Title.flv")));
                Assert.Equal("C-data", File.ReadAllText(Path.Combine(named, "Fallback Clip.flv")));
                Assert.Equal(new[] { "vidA.cvt", "vidB.cvt", "vidC.cvt", "vidD.ph" },
                    Directory.GetFiles(Path.Combine(named, "Index")).Select(Path.GetFileName).OrderBy(f => f));
                // Only the text after "Error Report:" is checked; vidC, which was saved through
                // keepvid, must not be listed there.
                string report = output.Substring(output.IndexOf("Error Report:"));
                Assert.Contains("Download Video vidD failed", report);
                Assert.DoesNotContain("Download Video vidC failed", report);
            }
        }

        [Fact]
        public void BatchConvertsWithFfmpegInTheWorkingFolder()
        {
            using (Site site = new Site())
            {
                site.Put(Listing + "&page=1", "<a href=\"/watch?v=vidA\">Clip</a>");
                // The reply is first written empty so that its path is known; ffmpeg then
                // overwrites it with a one-second 64x48 FLV test clip.
                string clip = site.Put("http://cache.googlevideo.com/get_video?video_id=vidA", "");
                Process.Start("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=1:size=64x48:rate=5 -f flv \"" + clip + "\"").WaitForExit();
                string work = Run.NewFolder();
                // utd is expected to run ffmpeg.exe from its working folder, so a link with that
                // name is placed there.
                Process.Start("ln", "-s /usr/bin/ffmpeg \"" + Path.Combine(work, "ffmpeg.exe") + "\"").WaitForExit();

                Run.Program(work, "utd.exe", "Tester \"" + Listing + "\"", site);

                Assert.True(File.Exists(Path.Combine(work, "Tester", "Clip.avi")));
                Assert.Equal(new[] { "vidA.cvt" }, Directory.GetFiles(Path.Combine(work, "Tester", "Index")).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void LastPageIsMinusOneWhenTheFirstPageCannotBeLoaded()
        {
            Assert.Equal(-1, utd.Page.GetLastPageNum("file:///no/such/listing?user=Tester"));
        }

        [Fact]
        public void SavedSettingsKeepTheOthersForTheNextRun()
        {
            using (Site site = new Site())
            {
                site.Put(Listing + "&page=1", "<a href=\"/watch?v=vidA\">Placeholder Title</a>");
                site.Put(DetailsUrl("MyDeveloperId", "vidA"), Details("vidA", "Saved Settings"));
                site.Put("http://cache.googlevideo.com/get_video?video_id=vidA", "A-data");
                string work = Run.NewFolder();
                string destination = Path.Combine(work, "videos");

                // The first two runs use no site: -d saves the destination and -y the developer
                // id. The third run must use both saved values.
                Assert.Contains("Done!", Run.Program(work, "utd.exe", "-d \"" + destination + "\""));
                Assert.Contains("Done!", Run.Program(work, "utd.exe", "-y MyDeveloperId"));
                Run.Program(work, "utd.exe", "Tester \"" + Listing + "\"", site);

                Assert.True(Directory.Exists(Path.Combine(destination, "Tester", "Index")));
                Assert.True(File.Exists(Path.Combine(destination, "Tester", "Saved Settings.flv")));
            }
        }
    }
}
