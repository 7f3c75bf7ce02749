#region File remarks
// *******************************************************************************************
// * File:        Program.cs
// * Project:     utd.exe
// * Description: Main program file
// * Usage:      utd FolderName RootLink
// *              Example: utd NBC http://youtube.com/profile_videos?user=NBC 
// *******************************************************************************************
#endregion

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Web;
using YouTubeDotNet;

namespace utd
{
    using log4net;
    using System.Diagnostics;
    using System.Reflection;

    /// <summary>
    /// Batch-downloads the videos listed for a YouTube user, group or playlist into a named folder.
    /// Main either saves one setting from a flag and exits, or runs a page-listing helper process
    /// once per page and then treats each *.ph file in the folder's index subfolder as one video
    /// id. For each id it looks up a title through the YouTube .NET wrapper, downloads the video
    /// into the index folder, converts it if a converter is present, moves the result to the named
    /// folder under the cleaned title, and writes a .cvt marker. The static fields are shared
    /// state: Main sets the folder paths and the progress prefix before calling the helpers, and
    /// each helper adds failures to ErrorReport, which Main prints at the end.
    /// </summary>
    class Program
    {
        /// <summary>
        /// The logger is named after the declaring type, so log configuration can target this class
        /// by its full name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Collects failure messages for the whole run, most of them prefixed with the current
        /// progress text. Nothing here stops the run; Main prints the list to the console only
        /// after the last video.
        /// </summary>
        private static List<String> ErrorReport = new List<String>();

        //Progress prefix of the video being processed, e.g. 'Begin: 1/10'
        private static string position = String.Empty;

        /// <summary>
        /// Set once by Main before any download. The final renamed files are moved here.
        /// </summary>
        private static String namedFolderFullPath = String.Empty;
        /// <summary>
        /// The index subfolder inside the named folder. It holds the *.ph id files, the downloaded
        /// .flv files, converted output before it is moved, and the .cvt markers.
        /// </summary>
        private static String indexFolderFullPath = String.Empty;

        /// <summary>
        /// A relative name. Main's File.Exists check resolves it against the current working
        /// directory. If it is blank or not found there, conversion is skipped and the downloaded
        /// file is moved as is.
        /// </summary>
        private static string Converter = "ffmpeg.exe";


        //Developer ID is used by the YouTube .Net Wrapper library to get Video Info
        //It allows to make up to 1000 requests at a time.
        //If you intend to use this software for commercial purposes, or make more than 1000 request at a time
        //you can get your own unique YouTube API Developer ID by filling out the Request YouTube API Developer Key form
        //HERE: http://www.youtube.com/my_profile_dev#AUTH_KEY
        //SET IT in utd.Properties.Settings.YouTubeDeveloperID - Use utd.exe -y <YourDeveloperID>
        private static int DeveloperIdUsageCount = 1000;


        /// <summary>
        /// Accepts exactly two arguments. If the first is -y, -d, -k or -e (in any case), the
        /// second is saved into that setting and the program exits. Any other pair is read as
        /// folder name and root link. Any other argument count prints usage and exits. Because
        /// flags are checked first, a folder literally named like a flag cannot be downloaded into.
        /// </summary>
        static void Main(string[] args)
        {
            String FolderName = string.Empty;
            String RootLink = String.Empty;

            Console.WriteLine("\nYoutube Batch Downloader Beta 1\n");
            Console.WriteLine("Get the latest version from http://almevik.com\n");

            // One, three or more arguments all fall through to the usage text below.
            if (args.Length == 2)
            {
                switch (args[0].ToLower())
                {
                    case "-y":
                        utd.Properties.Settings.Default.YouTubeDeveloperID = args[1];
                        utd.Properties.Settings.Default.Save();
                        Console.WriteLine("Done!");
                        return;
                    case "-d":
                        utd.Properties.Settings.Default.DestRootFolder = args[1];
                        utd.Properties.Settings.Default.Save();
                        Console.WriteLine("Done!");
                        return;
                    case "-k":
                        utd.Properties.Settings.Default.VideoIdKey = args[1];
                        utd.Properties.Settings.Default.Save();
                        Console.WriteLine("Done!");
                        return;
                    case "-e":
                        utd.Properties.Settings.Default.ConverterOutputFileExtension = args[1];
                        utd.Properties.Settings.Default.Save();
                        Console.WriteLine("Done!");
                        return;
                    default:
                        FolderName = args[0];
                        RootLink = args[1];
                        break;
                }
            }
            else
            {
                Console.WriteLine("Error: Missing Command line Arguments\n");
                Console.WriteLine("Usage: utd.exe foldername rooturl\n");
                Console.WriteLine("Examples:");
                Console.WriteLine("\tUser: ");
                Console.WriteLine("\t\tutd NBC http://youtube.com/profile_videos?user=NBC ");
                Console.WriteLine("\tGroup:");
                Console.WriteLine("\t\tutd ILOVEHPGroup http://www.youtube.com/groups_videos?name=ILOVEHP ");
                Console.WriteLine("\tPlaylist:");
                Console.WriteLine("\t\tutd HarryPorterPlaylist http://youtube.com/view_play_list?p=F754D2CE030E8BA0 ");
                return;
            }

            // Both folders are created up front. The helper receives the named folder, and the id
            // files are later read from its index subfolder.
            namedFolderFullPath = Path.Combine(utd.Properties.Settings.Default.DestRootFolder, FolderName);
            if (!Directory.Exists(namedFolderFullPath)) Directory.CreateDirectory(namedFolderFullPath);
            indexFolderFullPath = Path.Combine(namedFolderFullPath, utd.Properties.Settings.Default.IndexFolder);
            if (!Directory.Exists(indexFolderFullPath)) Directory.CreateDirectory(indexFolderFullPath);

            // A relative helper path is taken from utd.exe's own folder, where the build puts it.
            String AppPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, utd.Properties.Settings.Default.GetVideoIdsAppPath);

            // From here on, progress goes to the log4net logger rather than the console.
            if (log.IsInfoEnabled) log.Info("Page Starting from " + RootLink); 

            if (log.IsInfoEnabled) log.Info("Processing...");
            // The page loop runs from 1 to this number inclusive. If it returns zero or less, no
            // helper runs and only ids already present from earlier runs are processed.
            int iLastPageNum = Page.GetLastPageNum(RootLink);

            if (log.IsInfoEnabled) log.Info("Total # of pages: " + iLastPageNum);
            if (log.IsInfoEnabled) log.Info("GetVideoIdsApplication AppPath: " + AppPath);
            // Pages run strictly one after another, because each helper is waited for before the
            // next page starts.
            for (int i = 1; i <= iLastPageNum; i++)
            {
                Process p = new Process();
                p.StartInfo.FileName = AppPath;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // The page number is appended to the unquoted root link and the folder path is
                // quoted. For page 2 the arguments become <RootLink>&page=2 "<named folder>". This
                // means the root link must already contain a query string for &page to be valid.
                p.StartInfo.Arguments = String.Format("{0}&page={1} \"{2}\"", RootLink, i, namedFolderFullPath);             
                p.StartInfo.UseShellExecute = true;
                
                if (log.IsInfoEnabled) log.Info(String.Format("Page {0}/{1}: ", i, iLastPageNum));               
                if (log.IsInfoEnabled) log.Info("Launch GetVideoIdsApplication");
                if(log.IsInfoEnabled) log.Info(String.Format("\tArgs:{0}", p.StartInfo.Arguments));                
                p.Start();
                p.WaitForExit();
                p.Dispose();
            }

            // The work list comes only from the *.ph files present after all helpers finish. This
            // includes files left from earlier runs whose download failed, because a .ph file is
            // deleted only after a successful download.
            string[] videos = Directory.GetFiles(indexFolderFullPath, "*.ph");

            if(log.IsInfoEnabled) log.Info("Total # of Videos to download: " + videos.Length);
            Trace.WriteLine("Total: " + videos.Length);
            int total_counter = 0;
            foreach (string id in videos)
            {
                total_counter++;
                // For the 3rd of 10 files this gives "Begin: 3/10". Error entries added while this
                // video is processed start with the same text.
                position = String.Format("Begin: {0}/{1}", total_counter, videos.Length);
                if(log.IsInfoEnabled) log.Info(position);
                Trace.WriteLine(position);
                // The id is the .ph file name without its extension. For example, abc123.ph yields
                // abc123.
                String video_id = Path.GetFileNameWithoutExtension(id);
                // Returns null if the wrapper throws. In that case the title falls back to the .ph
                // file's first line, and if that is unavailable, to the id itself.
                Video vo = YouTubeWrapperGetVideo(video_id);
                String filename = video_id;
                if (vo != null)
                {
                    filename = vo.Title;
                }
                else
                {
                    //If GetVideo failed to get title we attempt get it from the ouput
                    try
                    {
                        // If the file is empty, ReadLine returns null and Trim throws. The empty
                        // catch then keeps the id as the name. A blank first line keeps the id as
                        // well.
                        using (StreamReader sr = new StreamReader(id))
                        {
                            string sLine = sr.ReadLine().Trim();
                            if (sLine.Length != 0)
                                filename = sLine;
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }

                if (log.IsInfoEnabled) log.Info(String.Format("Download Video Id: {0}", video_id));
                String downloadedFilename = string.Empty;
                try
                {
                    if (log.IsInfoEnabled) log.Info("\tBegin " + System.DateTime.Now.ToLongTimeString());
                    // Returns the .flv path in the index folder, or throws after both download
                    // attempts fail. The .ph file is deleted only after this call succeeds.
                    downloadedFilename = DownloadVideo(video_id);
                    if (log.IsInfoEnabled) log.Info("\tFinish " + System.DateTime.Now.ToLongTimeString());

                    //erase the source file
                    File.Delete(id);
                }
                catch (System.Exception e)
                {
                    //ERROR HANDLING
                    ErrorReport.Add(String.Format(position + "Download Video {0} failed. Error: {1}", video_id, e.Message));
                    // A failed download skips conversion, renaming and the Done line for this
                    // video.
                    continue;
                }

                String outputFilename = String.Empty;
                // With no usable converter, the downloaded .flv path goes straight to the rename
                // step.
                if(Converter.Trim().Length==0 ||
                    !File.Exists(Converter.Trim()))
                { 
                    //Rename the Video file, no conversion
                    outputFilename = downloadedFilename;
                }
                else
                {
                    if (log.IsInfoEnabled) log.Info("Converter: "); 
                    if (log.IsInfoEnabled) log.Info(String.Format("\tAppPath: {0}", Converter));
                    
                    // Returns null when no output file appears. In that case the .flv is kept in
                    // the index folder.
                    outputFilename = ConvertVideo(downloadedFilename);
                }


                // Null only after a failed conversion. Renaming and the marker are then skipped,
                // and the Done line is still written.
                if(outputFilename!=null)
                {
                    //Fix the filename

                    filename = ReplaceInvalidCharactersInFilename(filename);

                    // The title keeps the output's extension. For example, the title My Clip with
                    // output abc123.mp4 becomes My Clip.mp4 in the named folder.
                    filename += Path.GetExtension(outputFilename);
                    string destination = Path.Combine(namedFolderFullPath, filename);
                    // Rename, move and delete file
                    try
                    {
                        // File.Move throws when the target exists, so an existing file with the
                        // same title is overwritten by deleting it first. Two videos with the same
                        // title therefore leave only the later one.
                        if(File.Exists(destination)) 
                            File.Delete(destination);// else rename wont work
                    }
                    catch(Exception ex)
                    {
                        if(log.IsErrorEnabled) log.Error(String.Format("Failed to delete file {0}. Error: {1}", destination, ex.Message));
                        
                        //ERROR HANDLING
                        ErrorReport.Add(String.Format(position + "Failed to delete file {0}. Error: {1}", destination, ex.Message));
                        // If the old target cannot be removed, both the move and the .cvt marker
                        // are skipped for this video.
                        continue;
                    }

                    //Rename File
                    try
                    {
                        if (log.IsInfoEnabled) log.Info("Rename File");
                        if (log.IsInfoEnabled) log.Info(String.Format("\tFrom: {0}", outputFilename));                        
                        if (log.IsInfoEnabled) log.Info(String.Format("\tTo: {0}", destination));
                        // A failed move is reported but does not skip the marker. The output file
                        // stays in the index folder, and the marker written next to it holds the
                        // title needed to rename it by hand.
                        File.Move(outputFilename, destination);
                    }
                    catch(Exception ex)
                    {
                        if (log.IsErrorEnabled) log.Error(String.Format("Failed to Rename file {0} - {1}. Error: {2}", outputFilename, destination, ex.Message));
                        if (log.IsErrorEnabled) log.Error("***STILL CONSIDER SUCCESS***");
                        if (log.IsErrorEnabled) log.Error(String.Format("***MANUALLY RENAME FILE PLEASE {0} - {1}***", outputFilename, destination));
                        if (log.IsErrorEnabled) log.Error("***OPEN THE .cvt file and you will see its Video Title***");
                       
                        //ERROR HANDLING
                        ErrorReport.Add(String.Format(position + "Failed to Rename file {0} - {1}. Error: {2}", outputFilename, destination, ex.Message));
                        ErrorReport.Add(position + "***STILL CONSIDER SUCCESS***");
                        ErrorReport.Add(String.Format(position + "***MANUALLY RENAME FILE PLEASE {0} - {1}***", outputFilename, destination));
                        ErrorReport.Add(position + "***OPEN THE .cvt file and you will see its Video Title***");
                    }

                    //CREATE 'converted marker'
                    //Useful for repeated runs to avoid download/convert
                    try
                    {
                        // The marker takes the output's path with a .cvt extension, for example
                        // index\abc123.cvt. It holds the wrapper's title, or a single space when
                        // the wrapper returned null, even if a title was read from the .ph file.
                        using (StreamWriter sw = new StreamWriter(Path.ChangeExtension(outputFilename, ".cvt")))
                        {
                            if (vo != null)
                            {
                                sw.WriteLine(vo.Title);
                            }
                            else
                                sw.WriteLine(" ");
                        }
                    }
                    catch(Exception ex)
                    {
                        if (log.IsErrorEnabled) log.Error(String.Format("Failed to create the 'converted' marker {0}. Error: {1}", Path.ChangeExtension(outputFilename, ".cvt"), ex.Message));
                                                
                        //ERROR HANDLING
                        ErrorReport.Add(String.Format(position + "Failed to create the 'converted' marker {0}. Error: {1}", Path.ChangeExtension(outputFilename, ".cvt"), ex.Message));
                        // Skips only the Done line, because this is the last step for the video.
                        continue;

                    }
                }
                String endingLine = String.Format("Done: {0}/{1}", total_counter, videos.Length);
                if (log.IsInfoEnabled) log.Info(endingLine);
                Trace.WriteLine(endingLine);
            }

            // Printed even when empty, after all videos are done.
            Console.WriteLine("\n\n\nError Report:");
            foreach(string err in ErrorReport)
            {
                Console.WriteLine(String.Format("\t{0}", err));
            }
        }

        /// <summary>
        /// Creates a new wrapper client on each call, and never throws: a failure is logged, added
        /// to ErrorReport, and returned as null. While the default placeholder ID is configured,
        /// the counter drops by one per call. It starts at 1000, reaches 0 on the 1000th call and
        /// -1 on the 1001st. From the 1001st call on, an empty ID is passed instead.
        /// </summary>
        private static Video YouTubeWrapperGetVideo(string video_id)
        {
            string developerId = utd.Properties.Settings.Default.YouTubeDeveloperID.Trim();
            if (developerId == "YOUR_YOUTUBE_DEVELOPER_ID")
            {
                DeveloperIdUsageCount--;
                // This notice is logged on every call that uses the placeholder ID, not only once.
                if(log.IsInfoEnabled) log.Info("The built-in YouTube DeveloperID can only be used on 1000 videos at a time. To raise the limit you need to get your own DeveloperID.");
                if (log.IsInfoEnabled) log.Info("Readme1st.rtf for details.");
                if (DeveloperIdUsageCount < 0)
                    developerId = "";
            }

            YouTube yt = new YouTube(developerId);
            Video v = null;
            try
            {
                if (log.IsInfoEnabled) log.Info(String.Format("YouTube .NET Wrapper - GetVideo({0})", video_id));
                v = yt.GetVideo(video_id);
                if (v != null)
                {
                    if (log.IsInfoEnabled) log.Info(String.Format("\tTitle: {0}", v.Title));
                    if (log.IsInfoEnabled) log.Info(String.Format("\tTags: {0}", v.Tags));
                    if (log.IsInfoEnabled) log.Info(String.Format("\tLength: {0}", v.Length));
                    if (log.IsInfoEnabled) log.Info(String.Format("\tUser: {0}", v.User));
                    if (log.IsInfoEnabled) log.Info(String.Format("\tAuthor: {0}", v.Author));
                    // String.Join requires a non-null Channels array. If it throws, the exception
                    // goes to the catch below, which also logs an error, although v has already
                    // been assigned and is returned.
                    if (log.IsInfoEnabled) log.Info(String.Format("\tChannels: {0}", String.Join(",", v.Channels)));
                    if (log.IsInfoEnabled) log.Info(String.Format("\tYouTubeUrl: {0}", v.YouTubeUrl));
                    if (log.IsInfoEnabled) log.Info(String.Format("\tDesc: {0}", v.Description));
                }
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.Error(String.Format("Error: YouTube .NET Wrapper - GetVideo({0}) - {1}", video_id, e.Message));

                //ERROR HANDLING
                ErrorReport.Add(String.Format(position + String.Format("Error: YouTube .NET Wrapper - GetVideo({0}) - {1}", video_id, e.Message)));
            }
            return v;
        }

        /// <summary>
        /// Makes a direct download first. If that fails, it posts the video's page address, built
        /// from the VideoIdKey setting and the id, to a fallback service and downloads from a link
        /// found in the reply. Both attempts write to the same index-folder path, which is
        /// returned. The WebClient is disposed on every path.
        /// </summary>
        private static String DownloadVideo(String video_id)
        {
            WebClient wc = new WebClient();
            String sourceFile = Path.Combine(indexFolderFullPath, video_id + ".flv");
            try
            {
                if (log.IsInfoEnabled) log.Info(String.Format("\tDownload from http://cache.googlevideo.com/get_video?video_id={0}", video_id));
                if (log.IsInfoEnabled) log.Info(String.Format("\tSave as {0}", sourceFile));

                wc.DownloadFile(
                String.Format("http://cache.googlevideo.com/get_video?video_id={0}", video_id),
                sourceFile);
            }
            catch (Exception e)
            {
                if (log.IsErrorEnabled) log.Error(String.Format("\tDownload Video {0} Failed. Error: {1}", video_id, e.Message));

                //Second attempt at download via megaupload
                string postdata = String.Format("url={0}", HttpUtility.UrlEncode(String.Format("http://youtube.com/{0}{1}", utd.Properties.Settings.Default.VideoIdKey, video_id)));
                try
                {
                    string result = HttpPostWebRequest("http://megaupload.net/keepvid.php", postdata);
                    // Takes the quoted value that contains get_video?. For a reply holding
                    // href="X/get_video?video_id=abc", j2 is the quote before X and j3 the closing
                    // quote, so the url is X/get_video?video_id=abc. If the marker text is
                    // missing, j is -1 and the search throws.
                    int j = result.IndexOf("get_video?");
                    int j2 = result.LastIndexOf('"', j);
                    int j3 = result.IndexOf('"', j);
                    String url = result.Substring(j2 + 1, j3 - j2-1);

                    if (log.IsInfoEnabled) log.Info(String.Format("\tDownload from {0}", url));
                    if (log.IsInfoEnabled) log.Info(String.Format("\tSave as {0}", sourceFile));

                    wc.DownloadFile(url, sourceFile);
                }
                catch(Exception)
                {
                    if (log.IsErrorEnabled) log.Error(String.Format("\tDownload Video {0} Failed. Error: {1}", video_id, e.Message));
                    // Any failure in the fallback rethrows the first attempt's exception. As a
                    // result, the error Main reports describes the direct download, not the
                    // fallback.
                    throw e; //Nothing to do
                }
            }
            finally
            {
                //Close WebClient
                wc.Dispose();
            }
            return sourceFile;
        }

        /// <summary>
        /// Runs the converter with -i "&lt;in&gt;" "&lt;out&gt;", where the output is the source
        /// path with the lowercased ConverterOutputFileExtension setting. For example, MP4 turns
        /// abc123.flv into abc123.mp4. Success is judged only by whether the output file exists
        /// afterwards, not by the exit code. On success the .flv is deleted, and if that delete
        /// fails it is reported while the output path is still returned.
        /// </summary>
        private static String ConvertVideo(string sourceFilepath)
        {
            //Convert Video to compatible format
            Process p = new Process();
            p.StartInfo.FileName = Converter;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            //setup output extension
            string extension = utd.Properties.Settings.Default.ConverterOutputFileExtension;
            // Path.ChangeExtension adds the dot itself, so the setting may be given as mp4 or
            // .mp4.
            string outputFile = Path.ChangeExtension(sourceFilepath, extension.ToLower());

            p.StartInfo.Arguments = String.Format("-i \"{0}\" \"{1}\"", sourceFilepath, outputFile);
            p.StartInfo.UseShellExecute = true;
            
            if (log.IsInfoEnabled) log.Info("Launch Converter");
            if (log.IsInfoEnabled) log.Info("\tBegin " + System.DateTime.Now.ToLongTimeString());
            if (log.IsInfoEnabled) log.Info(String.Format("\tArgs: {0}", p.StartInfo.Arguments));
            
            p.Start();
            // Blocks until the converter exits, so conversions never overlap with the next
            // download.
            p.WaitForExit();
            p.Dispose();
           
            if(log.IsInfoEnabled) log.Info("\tFinish " + System.DateTime.Now.ToLongTimeString());

            if (File.Exists(outputFile))
            {
                if (log.IsInfoEnabled) log.Info(String.Format("File Converted Successfully {0}.", outputFile));                

                try
                {
                    if (log.IsInfoEnabled) log.Info("Delete the temp .flv file");
                    if (log.IsInfoEnabled) log.Info(String.Format("\t{0}", sourceFilepath));                    
                    File.Delete(sourceFilepath);
                }
                catch (Exception e)
                {
                    if (log.IsErrorEnabled) log.Error(String.Format("****Failed to delete the {0} file. Error: {1}", sourceFilepath, e.Message));

                    //ERROR HANDLING
                    ErrorReport.Add(String.Format(position + String.Format("****Failed to delete the {0} file. Error: {1}", sourceFilepath, e.Message)));
                }

                return outputFile;
            }
            else
            {
                if (log.IsInfoEnabled) log.Info(String.Format("File Conversion Failed. The conveted file {0} not found!", outputFile));
                return null;
            }
        }

        /// <summary>
        /// Replaces characters Windows does not allow in file names, one character at a time. The
        /// replacements introduce none of the replaced characters, so the order of the calls does
        /// not matter. For example, A/B: C? becomes A%B- C'QM'. A null title makes the first
        /// Replace throw; this is logged and added to ErrorReport, and null is returned.
        /// </summary>
        private static String ReplaceInvalidCharactersInFilename(String filename)
        {
            try
            {
                filename = filename.Replace(@"\", @"%");
                filename = filename.Replace(@"/", @"%");
                filename = filename.Replace(@":", @"-");
                filename = filename.Replace(@"*", @"@");
                filename = filename.Replace(@"?", @"'QM'");
                filename = filename.Replace(@"""", "'");
                filename = filename.Replace(@"<", "{");
                filename = filename.Replace(@">", "}");
                filename = filename.Replace(@"|", "%");
            }
            catch(Exception ex)
            {
                //Handle Exceptions silently but log them
                if (log.IsErrorEnabled) log.Error(String.Format("Failed to Remove Invalid Characters In Filename: {0}. Error: {1}", filename, ex.Message));
                ErrorReport.Add(String.Format("Failed to Remove Invalid Characters In Filename: {0}. Error: {1}", filename, ex.Message));
            }
            return filename;
        }

        /// <summary>
        /// Posts form-encoded data and returns the response body decoded as UTF-8. The data is
        /// encoded as ASCII, which works because the only caller URL-encodes it first. If no
        /// response can be obtained, the error is wrapped in a new exception carrying the original
        /// message. A status other than 200 that reaches the check below also throws, but only
        /// after the body has been read and the response closed.
        /// </summary>
        private static String HttpPostWebRequest(string url, string data)
        {
            string result = string.Empty;
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                if (data != null)
                {
                    byte[] bytes = System.Text.Encoding.ASCII.GetBytes(data);
                    request.ContentLength = bytes.Length;
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
                else
                {
                    // Null data still sends an empty POST with an explicit zero length.
                    request.ContentLength = 0;
                }

                System.Net.HttpWebResponse webResponse = null;
                try
                {
                    webResponse = (System.Net.HttpWebResponse)request.GetResponse();
                }
                catch (Exception e)
                {
                    throw new System.Exception("Posting WebRequest Failed! " + e.Message);
                }

                if (webResponse != null)
                {
                    Stream responseStream = webResponse.GetResponseStream();
                    //Convert Stream to String
                    System.Text.Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
                    StreamReader responseReader = new StreamReader(responseStream, enc);
                    HttpStatusCode eStatusCode = webResponse.StatusCode;
                    try
                    {
                        result = responseReader.ReadToEnd();
                    }
                    finally
                    {
                        // The reader and response are closed even if reading fails, before the
                        // status is checked.
                        responseReader.Close();
                        webResponse.Close();
                    }
                    if (eStatusCode != HttpStatusCode.OK)
                    {
                        throw new System.Exception("Posting WebRequest Failed! Status: " + eStatusCode);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return result;
        }
    }
}
