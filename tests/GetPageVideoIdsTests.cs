/*
 * Runs GetPageVideoIds on a local HTML page and checks the index files it leaves. It expects a .ph
 * placeholder for each new watch link that has a text title, and none for thumbnail, "Play All",
 * profile or already converted links. It also expects the program to exit by itself.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace tests
{
    public class GetPageVideoIdsTests
    {
        [Fact]
        public void WritesOnePlaceholderPerNewVideoAndCloses()
        {
            string work = Run.NewFolder();
            File.WriteAllText(Path.Combine(work, "page.html"),
                "<iframe src=\"frame.html\"></iframe>"
                + "<a href=\"/watch?v=first\">First Video</a>"
                + "<a href=\"/watch?v=second&amp;t=5\">Second Video</a>"
                + "<a href=\"/watch?v=thumb\"><img src=\"thumb.jpg\"></a>"
                + "<a href=\"/watch?v=all\"> Play All Videos </a>"
                + "<a href=\"/profile?user=first\">Profile</a>"
                + "<a href=\"/watch?v=done\">Converted Video</a>");
            string index = Path.Combine(work, "out", "Index");
            Directory.CreateDirectory(index);
            // A done.cvt file marks done as converted already, so no done.ph may appear beside it.
            File.WriteAllText(Path.Combine(index, "done.cvt"), "Converted Video");

            Run.Program(work, "GetPageVideoIds.exe", "file://" + Path.Combine(work, "page.html") + " \"" + Path.Combine(work, "out") + "\"");

            Assert.Equal(new[] { "done.cvt", "first.ph", "second.ph" }, Directory.GetFiles(index).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal("First Video", File.ReadAllText(Path.Combine(index, "first.ph")).Trim());
        }
    }
}
