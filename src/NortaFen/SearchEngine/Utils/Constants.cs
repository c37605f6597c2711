/*
 * Holds fixed resource names and the word lists that IsStopword checks.
 */
namespace NortaFen.SearchEngine.Utils
{
    /// <summary>
    /// The lists are matched whole against single words, so an entry matters only when a word
    /// equals it exactly; list order does not affect the result.
    /// </summary>
    public sealed class Constants
    {
        /// <summary>
        /// 词库文件路径
        /// </summary>
        public const string WORDDICTIONARYPATH = "DranoVel.SearchEngine.WordSegment.dict.txt";
        /// <summary>
        /// schema配置文件Schema定义路径
        /// </summary>
        public const string XSDSCHEMAPATH = "DranoVel.SearchEngine.Schema.schema.xsd";
        /// <summary>
        /// 常见的停用词，但是该词库仅供参考
        /// </summary>
        public static string[] StopWords = new string[] { 
            "的","了","在","是","我","有","和","就","不","人","都","一","上","也","很",
            "到","说","要","去","你","会","着","看","好","这"
        };
        /// <summary>
        /// 分隔词，这些词在分词时起特定的分隔作用
        /// </summary>
        public static string[] SepartorWords = new string[] {
            " ",",",",","。","，",";","：","；","!","！","?","？","(",")","（","）",
            "《","》","【","】","=","{","}","『","』","～","·","◎","￥","※","×",
            "§","＆","＊","／","＜","＞","＼"
        };
    }
}
