/*
 * Plain data classes for reading an image search answer. Their lowercase property names match the
 * JSON fields, so a serializer can fill them by name without attributes. ImageAnswer is the root.
 * Its results sit in value as Image objects, and related suggestions come as Query arrays, either
 * directly or grouped under Pivot. Every property is a settable auto-property with no checks, so a
 * missing field stays null, zero or false. Filter and ImagePath are not part of the answer and
 * hold only plain strings.
 */
using System;

namespace BrilaRix.Model.BingIntegration
{
    public class ImageAnswer
    {
        public string _type { get; set; }
        public string id { get; set; }
        public bool isFamilyFriendly { get; set; }
        public int nextOffset { get; set; }
        public Pivot[] pivotSuggestions { get; set; }
        public Query[] queryExpansions { get; set; }
        public QueryContext queryContext { get; set; }
        public string readLink { get; set; }
        public Query[] relatedSearches { get; set; }
        public Query[] similarTerms { get; set; }
        /// <summary>
        /// Held as a long, so estimates above Int32.MaxValue (2,147,483,647) still fit.
        /// </summary>
        public long totalEstimatedMatches { get; set; }
        public Image[] value { get; set; }
        public string webSearchUrl { get; set; }
    }
    public class Image
    {
        public string accentColor { get; set; }
        public string contentSize { get; set; }
        public string contentUrl { get; set; }
        public string creativeCommons { get; set; }
        public string datePublished { get; set; }
        public string encodingFormat { get; set; }
        /// <summary>
        /// Image sizes are ushort and hold only 0 to 65535, while MediaSize uses int.
        /// </summary>
        public ushort height { get; set; }
        public string hostPageDisplayUrl { get; set; }
        public string hostPageDomainFriendlyName { get; set; }
        public string hostPageUrl { get; set; }
        public string id { get; set; }
        public string imageInsightsToken { get; set; }
        public string name { get; set; }
        public MediaSize thumbnail { get; set; }
        public string thumbnailUrl { get; set; }
        public string webSearchUrl { get; set; }
        public ushort width { get; set; }
    }
    public class MediaSize
    {
        public int height { get; set; }
        public int width { get; set; }
    }
    public class Pivot
    {
        public string pivot { get; set; }
        public Query[] suggestions { get; set; }
    }
    public class Query
    {
        public string displayText { get; set; }
        public string searchLink { get; set; }
        public string text { get; set; }
        public Thumbnail thumbnail { get; set; }
        public string webSearchUrl { get; set; }
    }
    public class Thumbnail
    {
        public string url { get; set; }
    }
    public class QueryContext
    {
        public bool adultIntent { get; set; }
        public string alterationOverrideQuery { get; set; }
        public string alteredQuery { get; set; }
        public bool askUserForLocation { get; set; }
        public string originalQuery { get; set; }
    }

    /// <summary>
    /// Each filter value is a free string, and no set of allowed values is enforced here.
    /// </summary>
    public class Filter
    {
        public string Color { get; set; }
        public string License { get; set; }
        /// <summary>
        /// Layout of the returned images.
        /// </summary>
        public string Layout { get; set; }
        /// <summary>
        /// Type of image to return.
        /// </summary>
        public string Type { get; set; }
    }
    public class ImagePath
    {
        public string ThumbnailUrl { get; set; }
        public string FullImageUrl { get; set; }
    }
}
