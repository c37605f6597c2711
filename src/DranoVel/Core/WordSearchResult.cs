/*
 * Holds one search hit: title, content, thumbnail URL, link and a random-number string.
 */
using System.Xml.Serialization;


namespace DranoVel.Core
{
    public sealed class WordSearchResult
    {   

        public string Title { get; set; }     
        public string Content { get; set; }
        public string ThumbPicUrl { get; set; }
        public string Url { get; set; }
        public string RndNum { get; set; }
    }
}
