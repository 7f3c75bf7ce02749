/*
 * Loads the web page named on the command line in a hidden WebBrowser, collects the video ids
 * found in its links, and writes one placeholder file per new id into an index folder under the
 * given output folder. MainForm_Load sets the shared static index folder before navigation starts.
 * The DocumentCompleted handler then pulls ids into the Videos map, saves each one and closes the
 * form.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using log4net;
namespace GetPageVideoIds
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Maps each video id to the link text of the first link that carried it; later links with
        /// the same id are ignored.
        /// </summary>
        private Dictionary<string, string> Videos = new Dictionary<string, string>();
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set in MainForm_Load and read by SaveVideoId, so it must be assigned before any save
        /// runs.
        /// </summary>
        private static string indexFolder = string.Empty;
        
        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Element 0 is the program path, so the page URL is args[1] and the output folder is
            // args[2]; with fewer arguments no page is loaded.
            String[] args = Environment.GetCommandLineArgs();
            if (args.Length > 2)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug(String.Format("Argument: {0} {1}", args[1], args[2]));
                }

                string outputFolder = args[2];
                indexFolder = Path.Combine(outputFolder, Properties.Settings.Default.IndexFolder);
                GetPageVideoIds(args[1]);
            }
        }

        private void GetPageVideoIds(String url)
        {
            // Navigate returns at once; the work continues in browserYoutube_DocumentCompleted
            // when the page finishes loading.
            WebBrowser browserYoutube = new WebBrowser();
            browserYoutube.ScriptErrorsSuppressed = true;
            browserYoutube.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(browserYoutube_DocumentCompleted);
            if (log.IsDebugEnabled)
            {
                log.Debug("Opening Web Page: " + url);
            }
            browserYoutube.Navigate(url);
        }

        private void browserYoutube_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Opened Web Page: " + e.Url);
            }
            WebBrowser wb = sender as WebBrowser;
            // The event is raised for each frame of the page too, before the page itself is
            // complete; only the page's own completion is read.
            if (wb != null && e.Url != wb.Url) return;
            if (wb != null)
            {
                string key = Properties.Settings.Default.VideoIdKey;
                if (log.IsDebugEnabled)
                {
                    log.Debug("Looking for the 'Key': href=" + key);
                }


                HtmlElementCollection elements = wb.Document.Links;
                string href;
                int start;
                foreach (HtmlElement element in elements)
                {
                    href = element.GetAttribute("href");
                    // Only links with no child elements, whose href contains the key and whose
                    // trimmed text differs from the play-all label, are taken.
                    if(element.Children.Count == 0 && href.Contains(key) && element.InnerText.Trim() != Properties.Settings.Default.PlayListPlayAllKey)
                    {
                        // The id runs from just after the key to the next '&', or to the end of
                        // the href. Example with key "watch?v=": in "/watch?v=abc&t=5" the key
                        // starts at 1, stop is 9 and '&' is at 12, so len is 3 and the id is
                        // "abc".
                        start = href.IndexOf(key);
                        int stop = start + key.Length;
                        start = href.IndexOf('&', stop);
                        int len = -1;
                        if (start != -1)
                        {
                            len = start - stop;
                        }
                        else
                        {
                            len = href.Length - stop;
                        }
                        string video_id = href.Substring(stop, len);
                        string text = element.InnerText;
                        if (!Videos.ContainsKey(video_id))
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.Debug(string.Format("Found video: {0}, ({1})", text, video_id));
                            }

                            Videos.Add(video_id, text);
                        }

                    }
                }
                if (log.IsDebugEnabled)
                {
                    log.Debug(String.Format("Total {0} video_id(s) found in this page {1}", Videos.Count, e.Url));
                }
                // The browser is no longer needed, because the ids and titles are already held in
                // Videos as strings.
                wb.Dispose();

                foreach (string video_id in Videos.Keys)
                {
                    SaveVideoId(video_id, Videos[video_id]);
                }
            }
            // Close runs whether or not the sender was a WebBrowser, so the form closes after the
            // first completion that passes the frame check.
            Close();
        }

        /// <summary>
        /// Writes the title into &lt;id&gt;.ph. It skips an id that is empty or holds characters
        /// invalid in a file name, and any id that already has a .ph or .cvt file. The index folder
        /// is created when it is missing.
        /// </summary>
        private static void SaveVideoId(string video_id, string video_title)
        {
            if (string.IsNullOrEmpty(video_id) || video_id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("WILL NOT Create Place Holder file for video id: " + video_id);
                }
                return;
            }
            if (!Directory.Exists(indexFolder))
            {
                Directory.CreateDirectory(indexFolder);
            }
            string videofile_cvt = Path.Combine(indexFolder, video_id + ".cvt");
            string videofile_ph = Path.Combine(indexFolder, video_id + ".ph");
           
            // An existing .cvt file also blocks the placeholder, so an id that already has one is
            // not written again.
            if (!File.Exists(videofile_ph) && !File.Exists(videofile_cvt))
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Create Place Holder file: " + video_id + ".ph");
                }
                try
                {
                    using (StreamWriter outputFile = new StreamWriter(videofile_ph))
                    {
                        outputFile.WriteLine(video_title);
                    }

                }
                catch (Exception e)
                {
                    // A failed write is only logged, and only at debug level; the caller goes on
                    // to the next id.
                    if (log.IsDebugEnabled)
                    {
                        log.Debug(string.Format("Failed to create Place Holder file: {0}.ph Error:{1}", video_id, e.Message));
                    }
                }

                
            }
            else
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("WILL NOT Create Place Holder file: " + video_id + ".ph");
                }
                if (File.Exists(videofile_ph))
                {
                  if(log.IsDebugEnabled)
                  {
                      log.Debug(video_id + ".ph place holder file already exists");
                  }
                }
                if (File.Exists(videofile_cvt))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug(video_id + ".cvt found. i.e. Video has already been converted");
                    }
                }
            }
        }
    }
}
