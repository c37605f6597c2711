using System;

namespace NortaFen.SearchEngine.Schema
{
    /// <summary>
    /// Schema异常
    /// </summary>
    public class SchemaException : Exception
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="message"></param>
        public SchemaException(string message)
            : base(message)
        {
        }
    }
}
