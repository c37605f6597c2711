// Stand-in for Lucene.Net 2.x's Lucene.Net.Store: hands on to Lucene.Net 4.8's FSDirectory.
extern alias L48;
using System;
using System.Configuration;
using System.IO;
using Directory48 = L48::Lucene.Net.Store.Directory;
using FSDirectory48 = L48::Lucene.Net.Store.FSDirectory;
using NativeFSLockFactory48 = L48::Lucene.Net.Store.NativeFSLockFactory;

namespace Lucene.Net.Store
{
    /// <summary>
    /// An index folder. Its lock files are kept in the folder that LOCK_DIR names when it is opened.
    /// </summary>
    public abstract class Directory
    {
        internal abstract Directory48 Inner { get; }
    }

    public class FSDirectory : Directory
    {
        /// <summary>
        /// Where lock files are kept: the "Lucene.Net.lockDir" app setting, else the temp folder.
        /// </summary>
        public static string LOCK_DIR = !String.IsNullOrEmpty(ConfigurationManager.AppSettings["Lucene.Net.lockDir"])
            ? ConfigurationManager.AppSettings["Lucene.Net.lockDir"]
            : Path.GetTempPath();

        private readonly FSDirectory48 inner;

        private FSDirectory(string path)
        {
            inner = FSDirectory48.Open(new DirectoryInfo(path), new NativeFSLockFactory48(new DirectoryInfo(LOCK_DIR)));
        }

        internal override Directory48 Inner
        {
            get { return inner; }
        }

        /// <summary>
        /// Opens the folder at path; with create, any index files already there are erased.
        /// </summary>
        public static FSDirectory GetDirectory(string path, bool create)
        {
            FSDirectory directory = new FSDirectory(path);
            if (create)
            {
                System.IO.Directory.CreateDirectory(path);
                foreach (string file in directory.inner.ListAll())
                {
                    directory.inner.DeleteFile(file);
                }
            }
            return directory;
        }
    }
}
