/*
 * Finds the number of the last page in a paged web listing by fetching the pages one after
 * another, starting at page 1. A page counts as having a successor when its HTML contains a Next
 * link. The method then calls itself for the following page. It stops on the first page without
 * that link, or at the MaxNumOfPages setting, whichever comes first. Each download is tried up to
 * three times before giving up. The only shared state is the static logger and the settings
 * singleton.
 */
using System;
using System.Net;
using System.Web;
using System.Threading;
using System.Reflection;

using log4net;
using log4net.Config;

namespace utd
{
    public class Page
    {
        // init for log4net
        private static readonly ILog log
            = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Get the last page number from the major URL
        /// </summary>
        /// <returns>int</returns>
        public static int GetLastPageNum(string rootUrl)
        {
            // Public entry point: always starts the walk at page 1, so the result is a count of
            // pages rather than an offset.
            return GetLastPageNum(rootUrl, 1);
        }
        /// <summary>
        /// Get the last page number given the major URL. If record
        /// is not found it returns -1.
        /// </summary>
        /// <returns>int</returns>
        private static int GetLastPageNum(string rootUrl, int page)
        {
            // The page parameter is appended with "&", so rootUrl must already carry a query
            // string; for example, "list?q=a" with page 3 gives "list?q=a&page=3".
            string targetUrl = string.Format("{0}&page={1}", rootUrl, page);

            string source = string.Empty;
            
            // One client serves all three attempts and is disposed in the finally block, which
            // also runs when a catch block returns early.
            WebClient client = new WebClient();

            try
            {
                if (log.IsInfoEnabled) log.Info(string.Format("Opening page {0}", page));
                if (log.IsInfoEnabled) log.Info(string.Format("\tUrl:{0}", targetUrl));

                source = client.DownloadString(targetUrl);
            }
            catch (Exception e)
            {
                   if (log.IsErrorEnabled)
                    {
                     log.Error("Exception: "+ e.Message);
                    }

                try
                {
                    if (log.IsErrorEnabled)
                    {
                        log.Error("Try again in 5 sec");
                    }
                    // The second attempt waits 5 seconds and the third waits 15, so a failing page
                    // costs about 20 seconds before it is given up.
                    System.Threading.Thread.Sleep(5000); //5 secs

                    source = client.DownloadString(targetUrl);
                }
                catch (Exception)
                {
                    try
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error("Try again in 15 sec");
                        }
                        System.Threading.Thread.Sleep(15000); //15 secs

                        source = client.DownloadString(targetUrl);
                    }
                    catch (Exception ex)
                    {
                        if (log.IsErrorEnabled)
                        {
                            log.Error(string.Format("Failed to process this url: {0} Error: {1}", targetUrl, ex.Message));
                        }

                        // Only failing on page 1 yields -1. A failure on a later page returns the
                        // previous page number, which was the last page fetched successfully.
                        if (page == 1)
                        {
                            return -1;
                        }

                        return --page;
                    }
                }

            }
            finally
            {
                client.Dispose();
            }


            // A plain case-sensitive substring test on the raw HTML, so any text containing this
            // marker counts as a Next link.
            String NEXT_KEY = @"Next</a>";
            
            //Look for NEXT_KEY
            if (source.Contains(NEXT_KEY))
            {
                //Has reached the user defined max # of pages
                if (page >= Properties.Settings.Default.MaxNumOfPages)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("\tKey Found: '"+NEXT_KEY+"'");
                    }

                    if (log.IsInfoEnabled)
                    {
                        //Stop here since it has reached the user defined max #
                        log.Info("\tBut it has reached the User Defined Max # of Pages. So it stops at this page");
                    }
                    // The configured cap wins even when a Next link exists; with the default of
                    // 100, pages beyond 100 are never requested.
                    return page;
                }


                if (log.IsInfoEnabled)
                {
                    log.Info("\tKey Found: '" + NEXT_KEY + "'");
                }

                if (log.IsInfoEnabled)
                {
                    log.Info("\tGoto Next Page");
                }
                // Each further page adds one recursion level, so stack depth grows with the page
                // count, bounded by MaxNumOfPages.
                return GetLastPageNum(rootUrl, ++page);
            }
            else
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("\tKey NOT Found: '" + NEXT_KEY + "'");
                }
                
                if (log.IsInfoEnabled)
                {
                    log.Info("\tLast Page");
                }
                // No Next link means this page is the last one, and its number is returned
                // unchanged.
                return page;
            }
        }
    }
}
