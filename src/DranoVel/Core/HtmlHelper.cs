using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DranoVel.Core
{
    /// <summary>
    /// 解析Html常用方法
    /// </summary>
    public class HtmlHelper
    {
        /// <summary>
        /// The title group must end on a non-space character, so surrounding whitespace is dropped:
        /// "&lt;title&gt;  Home  &lt;/title&gt;" gives "Home". A title of only spaces does not
        /// match, and the method returns an empty string.
        /// </summary>
        private static Regex reg_title = new Regex(@"<title[^>]*>\s*(?<title>[^<]*[^\s])\s*</title[^>]*>", RegexOptions.IgnoreCase);
        private static Regex reg_link = new Regex(@"<a\s+[^>]*href=\s*(?:'(?<href>[^']+)'|""(?<href>[^""]+)""|(?<href>[^>\s]+))\s*[^>]*>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        private static Regex reg_wwwlink = new Regex(@"<a\s+[^>]*href=\s*(?:'(?<href>http://www[^'?,]+)'|""(?<href>http://www[^""?,]+)""|(?<href>http://www[^>\s?,]+))\s*[^>?]*>", RegexOptions.Multiline | RegexOptions.IgnoreCase);

        public static string GetTitleFromHtml(String html)
        {
           
            Match m = reg_title.Match(html);
            if (m.Captures.Count == 0) return String.Empty;

            return m.Result("${title}");

        }
        public static List<String> GetLinksFromHtml(String html)
        {
            List<String> links = new List<String>();
            MatchCollection mc = reg_link.Matches(html);
            foreach (Match m in mc)
            {
                // Values are compared after lowercasing, so "A.html" and "a.html" count once. The
                // list keeps first-seen order and holds lowercased addresses.
                if (!links.Contains(m.Groups["href"].Value.ToLower()))
                    links.Add(m.Groups["href"].Value.ToLower());
            }
            return links;
        }
        /// <summary>
        /// 提取网站内部链接
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static List<String> GetWWWLinksFromHtml(String html)
        {
            List<String> links = new List<String>();
            MatchCollection mc = reg_wwwlink.Matches(html);
            foreach (Match m in mc)
            {
                links.Add(m.Groups["href"].Value);
            }
            return links;
        }
        public static string GetBodyContentFromHtml(String html)
        {
            // The search is an exact, case-sensitive "<body>", so a body tag with attributes
            // yields an empty string.
            return GetHtmlByStartCloseTag(html, "<body>", "</body>");

        }

        public static string GetDescriptionFromHtml(string html)
        {
            Regex reg_description = new Regex(@"<meta\b[^>]*\bname=[""]description[""][^>]*\bcontent=(['""]?)(?<desc>(?:[^,>""'],?){1,})\1[^>]*[>]", RegexOptions.IgnoreCase);
            Match m = reg_description.Match(html);
            if (m.Captures.Count == 0) return String.Empty;

            return m.Result("${desc}");
        }

        public static string GetHtmlByStartCloseTag(String html, String starttag, String closetag)
        {
            int startPos = html.IndexOf(starttag);
            if (startPos == -1) return String.Empty;

            int endPos = html.IndexOf(closetag, startPos);
            if (endPos == -1) return String.Empty;

            startPos += starttag.Length;
            // The close tag is searched from the start of the start tag, so it can be found inside
            // or overlapping it. With start "<ab>" and close "b>", endPos is startPos+2, which
            // falls below the advanced startPos (+4), and the result is empty.
            if (endPos < startPos) return String.Empty;

            String result = html.Substring(startPos, endPos - startPos);
            return result;
        }

        /// <summary>
        /// 去除HTML标记
        /// </summary>
        /// <param name="strHtml">包括HTML的源码</param>
        /// <returns>已经去除后的文字</returns>
        public static string StripHtml(string strHtml)
        {
            //Replace   all   HTML   tag   matches   with   the   empty   string  
            //用空字符串替换所有HTML标签匹配  
            RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline;
            Regex strOutput = new Regex(@"<(.|\n)+?>");
            // Stray angle brackets and the three entities are removed after the tags, so
            // "&lt;b&gt;" leaves "b" and not a new tag.
            string   s = strOutput.Replace(strHtml, "").Replace("<", "").Replace(">", "").Replace("&lt;", "").Replace("&gt;", "").Replace("&nbsp;", "");
            // \s matches spaces as well as line breaks and tabs, so all whitespace goes: "a
            // b\r\nc" becomes "abc".
            s = Regex.Replace(s, @"(?<control>[\r\n\s])", "", options);
            //Replace   all   runs   of   multiple   spaces   with   a   single   space
            //用一个空格符替换连续多个空格  
            s = Regex.Replace(s, @"[ ]+", " ", options).Trim();
            return s;
        }
    }
}
