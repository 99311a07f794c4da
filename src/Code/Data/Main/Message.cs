/*
 * Holds one posted message: a header, body, category, subscription, an optional link and a version
 * string, with a post time and a start time. A null EndTime means no end is set. The constructor
 * copies its ten arguments as given, with no checks.
 */
using System;

namespace DRANOVAN.Scanner.Elements.Code.Data.Main
{
    public class Message
    {
        public DateTime PostTime { get; set; }
        public string Header { get; set; }
        public string Body { get; set; }
        public string Category { get; set; }
        public string Subscription { get; set; }
        public string WLVersion { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        public string Url { get; set; }
        public String UrlName { get; set; }

        /// <summary>
        /// The arguments are not in the order of the properties, and wlVersion comes last.
        /// </summary>
        public Message(DateTime postTime, string header, string body, string category, string subscription, DateTime startTime, DateTime? endTime, string url, string urlName, string wlVersion)
        {
            this.PostTime = postTime;
            this.Header = header;
            this.Body = body;
            this.Category = category;
            this.Subscription = subscription;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.Url = url;
            this.UrlName = urlName;
            this.WLVersion = wlVersion;
        }
    }
}
