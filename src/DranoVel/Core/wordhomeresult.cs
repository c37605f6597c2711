/*
 * Holds one keyword entry: title, word, link and a random-number string.
 */
namespace DranoVel.Core
{
    public sealed class WordHomeResult
    {
        public string Title { get; set; }
        public string Word { get; set; }
        public string Url { get; set; }
        public string RndNum { get; set; }
    }
}
