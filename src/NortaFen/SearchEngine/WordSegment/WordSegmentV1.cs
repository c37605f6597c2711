/*
 * Splits text into words by forward maximum matching against a dictionary that is loaded once per
 * process under a lock. Segment first makes sure the dictionary and its longest word length are
 * loaded. At each position it takes the longest dictionary word of two or more characters, else a
 * run of ASCII letters and digits, else one character. The pieces join back into the input, and
 * ChineseAnalyzer relies on this for its offsets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using NortaFen.SearchEngine.Schema;
using NortaFen.SearchEngine.Utils;

namespace NortaFen.WordSegment
{
    /// <summary>
    /// 正向最大匹配分词
    /// </summary>
    public class WordSegmentV1
    {
        /// <summary>
        /// The dictionary is the embedded word list plus the words of the file that
        /// Schemaer.ExtDictPath names at the first segmentation; it is read once per process.
        /// </summary>
        private static HashSet<string> dictionary;
        private static int maxWordLength;
        private static readonly object loadLock = new object();

        /// <summary>
        /// 分词：依次取词典中最长的词，连续的英文字母或数字为一个词，其余每个字符（含空白与分隔符）各为一个词。
        /// 各词连接起来即原文
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public List<string> Segment(string text)
        {
            // Every call takes the lock; it returns at once after the first successful load.
            LoadDictionary();
            List<string> words = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                int length = 0;
                // Tries lengths from maxWordLength down to 2. For example, with "ab" and "abcd" in
                // the dictionary, "abcde" at position 0 gives "abcd". Single characters are never
                // looked up, and a maxWordLength below 2 skips the loop.
                for (int n = Math.Min(maxWordLength, text.Length - i); n > 1; n--)
                {
                    if (dictionary.Contains(text.Substring(i, n)))
                    {
                        length = n;
                        break;
                    }
                }
                if (length == 0)
                {
                    length = 1;
                    // A run starts only when the current character is an ASCII letter or digit,
                    // and it is not broken at dictionary words inside it. For example, "ab12 x"
                    // gives "ab12", " " and "x".
                    while (IsLatinOrDigit(text[i]) && i + length < text.Length && IsLatinOrDigit(text[i + length]))
                    {
                        length++;
                    }
                }
                words.Add(text.Substring(i, length));
                i += length;
            }
            return words;
        }

        private static bool IsLatinOrDigit(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
        }

        private static void LoadDictionary()
        {
            lock (loadLock)
            {
                if (dictionary != null)
                {
                    return;
                }
                HashSet<string> words = new HashSet<string>();
                // A missing embedded resource gives a null stream, and the StreamReader
                // constructor throws ArgumentNullException. The dictionary then stays null, so the
                // next call tries the load again.
                using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(Constants.WORDDICTIONARYPATH), Encoding.UTF8))
                {
                    AddWords(words, reader);
                }
                // The external file is read only if it is named and exists at the first load;
                // later changes to it have no effect in this process.
                if (!String.IsNullOrEmpty(Schemaer.ExtDictPath) && File.Exists(Schemaer.ExtDictPath))
                {
                    using (StreamReader reader = new StreamReader(Schemaer.ExtDictPath, Encoding.UTF8))
                    {
                        AddWords(words, reader);
                    }
                }
                foreach (string word in words)
                {
                    // Computed before dictionary is assigned, so a non-null dictionary always
                    // comes with its maximum length.
                    maxWordLength = Math.Max(maxWordLength, word.Length);
                }
                dictionary = words;
            }
        }

        /// <summary>
        /// Lines are trimmed and blank lines skipped; duplicate words merge in the set.
        /// </summary>
        private static void AddWords(HashSet<string> words, StreamReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    words.Add(line.Trim());
                }
            }
        }
    }
}
