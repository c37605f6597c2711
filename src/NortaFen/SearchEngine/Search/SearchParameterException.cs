using System;

namespace NortaFen.SearchEngine.Search
{
    /// <summary>
    /// 检索参数异常
    /// </summary>
    [Serializable]
    public class SearchParameterException : Exception
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="message"></param>
        public SearchParameterException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// 检索参数验证异常
    /// </summary>
    [Serializable]
    public class SearchParameterValidateException : Exception
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="message"></param>
        public SearchParameterValidateException(string message)
            : base(message)
        {
        }
    }
}
