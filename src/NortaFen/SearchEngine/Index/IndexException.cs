using System;

namespace NortaFen.SearchEngine.Index
{
    /// <summary>
    /// 索引异常
    /// </summary>
    public class IndexException : Exception
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="message"></param>
        public IndexException(string message)
            : base(message)
        {
        }
    }
}
