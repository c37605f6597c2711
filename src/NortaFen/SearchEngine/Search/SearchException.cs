/*
 * An exception type that carries a message and, through its second constructor, the exception that
 * caused it.
 */
using System;

namespace NortaFen.SearchEngine.Search
{
    public class SearchException:Exception
    {
        public SearchException(string message) : base(message) { }
        public SearchException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
