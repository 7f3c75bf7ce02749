// Stand-in for the WebBrowser control's HTML engine, which Mono lacks here: its Navigate never
// raises DocumentCompleted. Built into GetPageVideoIds off Windows, in the form's own namespace so
// that MainForm finds these types before System.Windows.Forms'. It holds only what MainForm uses:
// the page is loaded with WebClient and its <a> elements are read with HtmlAgilityPack.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using HtmlAgilityPack;

namespace GetPageVideoIds
{
    public delegate void WebBrowserDocumentCompletedEventHandler(object sender, WebBrowserDocumentCompletedEventArgs e);

    public class WebBrowserDocumentCompletedEventArgs : EventArgs
    {
        public WebBrowserDocumentCompletedEventArgs(Uri url)
        {
            Url = url;
        }

        public Uri Url { get; private set; }
    }

    public class WebBrowser : IDisposable
    {
        public bool ScriptErrorsSuppressed { get; set; }

        public HtmlDocument Document { get; private set; }

        public Uri Url { get; private set; }

        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;

        /// <summary>
        /// Loads the page, then raises DocumentCompleted through the message loop, after this
        /// call has returned, as the control does: first once for each of the page's frames, while
        /// the page's own document is still empty, then once for the page.
        /// </summary>
        public void Navigate(string urlString)
        {
            Url = new Uri(urlString);
            HtmlAgilityPack.HtmlDocument page = new HtmlAgilityPack.HtmlDocument();
            using (WebClient client = new WebClient())
            {
                // A page that fails to load completes too, as the control's error page does,
                // with no links.
                try
                {
                    page.LoadHtml(client.DownloadString(Url));
                }
                catch (WebException)
                {
                }
            }
            Document = new HtmlDocument(new HtmlAgilityPack.HtmlDocument());
            foreach (HtmlNode frame in page.DocumentNode.Descendants("iframe"))
            {
                Complete(new Uri(Url, frame.GetAttributeValue("src", String.Empty)), null);
            }
            Complete(Url, page);
        }

        private void Complete(Uri url, HtmlAgilityPack.HtmlDocument page)
        {
            SynchronizationContext.Current.Post(state =>
            {
                if (page != null) Document = new HtmlDocument(page);
                if (DocumentCompleted != null) DocumentCompleted(this, new WebBrowserDocumentCompletedEventArgs(url));
            }, null);
        }

        /// <summary>A disposed browser raises no more events.</summary>
        public void Dispose()
        {
            DocumentCompleted = null;
        }
    }

    public class HtmlDocument
    {
        internal HtmlDocument(HtmlAgilityPack.HtmlDocument page)
        {
            Links = new HtmlElementCollection(page.DocumentNode.Descendants("a"));
        }

        public HtmlElementCollection Links { get; private set; }
    }

    public class HtmlElementCollection : IEnumerable<HtmlElement>
    {
        private readonly List<HtmlElement> elements;

        internal HtmlElementCollection(IEnumerable<HtmlNode> nodes)
        {
            elements = nodes.Select(node => new HtmlElement(node)).ToList();
        }

        public int Count
        {
            get { return elements.Count; }
        }

        public IEnumerator<HtmlElement> GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class HtmlElement
    {
        private readonly HtmlNode node;

        internal HtmlElement(HtmlNode node)
        {
            this.node = node;
        }

        public HtmlElementCollection Children
        {
            get { return new HtmlElementCollection(node.ChildNodes.Where(child => child.NodeType == HtmlNodeType.Element)); }
        }

        public string InnerText
        {
            get { return HtmlEntity.DeEntitize(node.InnerText); }
        }

        public string GetAttribute(string attributeName)
        {
            return HtmlEntity.DeEntitize(node.GetAttributeValue(attributeName, String.Empty));
        }
    }
}
