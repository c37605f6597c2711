/*
 * Constructs a searcher tied to one schema entry, fetched by name from Schemaer, and stores the
 * parallel flag, which is false by default.
 */
using NortaFen.SearchEngine.Schema;

namespace NortaFen.SearchEngine.Search
{
    public sealed class Searcher : SearcherBase
    {
        public Searcher(string entryName) : this(entryName, false) { }
        public Searcher(string entryName, bool parallel)
        {
            // Null or empty names throw here, before any schema lookup is attempted.
            if (string.IsNullOrEmpty(entryName))
            {
                throw new SchemaEntryNameEmptyException();
            }
            this.parallel = parallel;
            SchemaEntry = Schemaer.GetEntry(entryName);
        }
    }
}
