/*
 * Builds a Bing Image Search query URL from a search string, an optional offset and an optional
 * Filter. It sends the request synchronously with a subscription-key header and deserializes the
 * JSON body into an ImageAnswer. The constructor fills three dictionaries that translate UI labels
 * for colour, licence and image type into API values. SearchWithBing indexes these dictionaries
 * with the filter strings, so a label that is not a key throws KeyNotFoundException.
 */
using Simplexcel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using DevExpress.Xpf.CodeView;
using BrilaRix.Model;
using BrilaRix.Model.BingIntegration;
using Newtonsoft.Json;

namespace BrilaRix.Resources.BingIntegration
{
    class BingSearchIntegration
    {
        private const string subscriptionKey = "YOUR_BING_SUBSCRIPTION_KEY";
        private const string endpoint = "https://api.bing.microsoft.com/v7.0/images/search";
        /// <summary>
        /// The colour label "All" maps to an empty string, which SearchWithBing skips so that no
        /// color parameter is sent.
        /// </summary>
        Dictionary<string, string> _colors = new Dictionary<string, string>();
        Dictionary<string, string> _license = new Dictionary<string, string>();
        Dictionary<string, string> _type= new Dictionary<string, string>();
        public BingSearchIntegration() {
            _colors.Add("All", "");
            _colors.Add("Monochrome", "monochrome");
            _colors.Add("ColorOnly", "coloronly");
            _colors.Add("Yellow", "yellow");
            _colors.Add("Red", "red");
            _colors.Add("Green", "green");
            _colors.Add("Blue", "blue");
            _colors.Add("Black", "black");
            _colors.Add("White", "white");
            _colors.Add("Orange", "orange");
            _colors.Add("Gray", "gray");

            // Unlike colour, the licence label "All" maps to a real value and is always appended.
            _license.Add("All", "all");
            _license.Add("All creative commons", "any");
            _license.Add("Public domain", "public");
            _license.Add("Free to share and use", "share");
            _license.Add("Free to share and use commercially", "sharecommercially");
            _license.Add("Free to modify, share and use", "modify");
            _license.Add("Free to modify, share and use commercially", "modifycommercially");

            // There is no "All" key here; SearchWithBing filters out "All" before it looks up the
            // type.
            _type.Add("Gif", "animatedgif");
            _type.Add("ClipArt", "clipart");
            _type.Add("Photo", "photo");
            _type.Add("Transparent", "transparent");
        }
        /// <summary>
        /// Sends the GET request and returns the deserialized response
        /// </summary>
        /// <returns>ImageAnswer with all needed fields</returns>
        public ImageAnswer SearchWithBing(string query, ushort? offset = null, Filter filter = null) 
        {
            // safeSearch=strict is always sent. EscapeDataString keeps spaces and ampersands from
            // breaking the query, so "red car" becomes q=red%20car.
            var uriQuery = "https://api.bing.microsoft.com/v7.0/images/search?safeSearch=strict" + "&q=" + Uri.EscapeDataString(query);
            if (offset != null)
            {
                // A null offset adds nothing; 35 adds &offset=35.
                uriQuery += "&offset=" + offset;
            }
            if (filter != null)
            {
                if (filter.Color != null && !filter.Color.IsWhitespace())
                {
                    string coloFilter = _colors[filter.Color];
                    if (!coloFilter.IsWhitespace())
                    {
                        uriQuery += ("&color=" + coloFilter);
                    }
                }
                if (filter.License != null && !filter.License.IsWhitespace())
                {
                    uriQuery += ("&license=" + _license[filter.License]);
                }
                if (filter.Layout != null && !filter.Layout.IsWhitespace())
                {
                    // Layout is lowercased rather than mapped, so "Square" becomes aspect=square.
                    uriQuery += ("&aspect=" + filter.Layout.ToLower());
                }
                if (filter.Type != null && !filter.Type.IsWhitespace() && filter.Type != "All") 
                {
                    uriQuery += ("&imageType=" + _type[filter.Type]);
                }
            }

            
            WebRequest wr = WebRequest.Create(uriQuery);

            wr.Headers["Ocp-Apim-Subscription-Key"] = subscriptionKey;

            // Result blocks the calling thread until the response arrives, and a failed request
            // surfaces as an AggregateException.
            HttpWebResponse response = (HttpWebResponse)wr.GetResponseAsync().Result;
            StreamReader reader = new StreamReader(response.GetResponseStream());

            string content = reader.ReadToEnd();

            return JsonConvert.DeserializeObject<ImageAnswer>(content);
        }
    }
}
