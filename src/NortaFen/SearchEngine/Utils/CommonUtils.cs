/*
 * Tells whether a word is a separator or a stop word, by exact, case-sensitive comparison against
 * the two lists in Constants.
 */
namespace NortaFen.SearchEngine.Utils
{
    public class CommonUtils
    {
        /// <summary>
        /// 判断某一个词是否是停用词
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        public static bool IsStopword(string word)
        {
            string[] seps = Constants.SepartorWords;
            string[] stwords=Constants.StopWords;
            // Separators are checked first, and a word in either list returns true, so "的" is true
            // but "的了" is false.
            foreach (var item in seps)
            {
                if (item == word)
                {
                    return true;
                }
            }
            foreach (var item in stwords)
            {
                if (item == word)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
