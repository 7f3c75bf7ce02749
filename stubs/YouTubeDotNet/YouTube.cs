// Stand-in for the YouTubeDotNet library (YouTube .NET wrapper), which no package registry serves.
// It holds only what utd calls: the details call of the YouTube REST API, read into a Video.
using System;
using System.Linq;
using System.Net;
using System.Xml;

namespace YouTubeDotNet
{
    public class YouTube
    {
        private readonly string developerId;

        public YouTube(string developerId)
        {
            this.developerId = developerId;
        }

        /// <summary>
        /// Asks youtube.videos.get_details for the video. A failed request throws; so does a
        /// reply whose status is not "ok", with the reply's error description as its message.
        /// </summary>
        public Video GetVideo(string videoId)
        {
            string url = String.Format(
                "http://www.youtube.com/api2_rest?method=youtube.videos.get_details&dev_id={0}&video_id={1}",
                Uri.EscapeDataString(developerId), Uri.EscapeDataString(videoId));
            XmlDocument reply = new XmlDocument();
            using (WebClient client = new WebClient())
            {
                reply.LoadXml(client.DownloadString(url));
            }
            XmlElement response = reply.DocumentElement;
            if (response.GetAttribute("status") != "ok")
            {
                XmlNode error = response.SelectSingleNode("error/description");
                throw new Exception(error != null ? error.InnerText : "status " + response.GetAttribute("status"));
            }
            XmlNode details = response.SelectSingleNode("video_details");
            int length;
            Int32.TryParse(Text(details, "length_seconds"), out length);
            return new Video
            {
                Title = Text(details, "title"),
                Author = Text(details, "author"),
                User = Text(details, "author"),
                Tags = Text(details, "tags"),
                Length = length,
                Description = Text(details, "description"),
                YouTubeUrl = Text(details, "url"),
                Channels = details.SelectNodes("channel_list/channel").Cast<XmlNode>().Select(c => c.InnerText).ToArray()
            };
        }

        private static string Text(XmlNode parent, string name)
        {
            XmlNode node = parent.SelectSingleNode(name);
            return node != null ? node.InnerText : String.Empty;
        }
    }

    public class Video
    {
        public string Title { get; set; }
        public string Tags { get; set; }
        public int Length { get; set; }
        public string User { get; set; }
        public string Author { get; set; }
        public string[] Channels { get; set; }
        public string YouTubeUrl { get; set; }
        public string Description { get; set; }
    }
}
