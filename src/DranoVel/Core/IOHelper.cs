using System;
using System.IO;

namespace DranoVel.Core
{
    /// <summary>
    /// IO帮助类。
    /// </summary>
    public class IOHelper
    {
        #region Dir
        /// <summary>
        /// 拷贝目录(同时拷贝子目录)
        /// </summary>
        /// <param name="srcDir">源目录</param>
        /// <param name="destDir">目标目录</param>
        public static void CopyDirectory(string srcDir, string destDir)
        {
            DirectoryInfo srcDi = new DirectoryInfo(srcDir);
            DirectoryInfo destDi = new DirectoryInfo(destDir);

            // Stops a copy into its own subfolder, which would otherwise recurse forever. Both paths
            // end in a separator, so a sibling such as "C:\ab" is not taken for a child of "C:\a".
            if ((Path.TrimEndingDirectorySeparator(destDi.FullName) + Path.DirectorySeparatorChar).StartsWith(Path.TrimEndingDirectorySeparator(srcDi.FullName) + Path.DirectorySeparatorChar, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new Exception("cannot copy parent to child directory.");
            }

            // A missing source folder is silently ignored.
            if (!srcDi.Exists)
            {
                return;
            }

            if (!destDi.Exists)
            {
                destDi.Create();
            }

            //拷贝文件
            FileInfo[] fileList = srcDi.GetFiles();
            foreach (FileInfo fi in fileList)
            {
                // Existing files in the target are overwritten.
                CopyFile(fi.FullName, destDi.FullName);
            }

            //递归拷贝子目录
            DirectoryInfo[] subDirList = srcDi.GetDirectories();
            foreach (DirectoryInfo di in subDirList)
            {
                // Subfolders keep their names under the target folder, so the whole tree is
                // rebuilt.
                CopyDirectory(di.FullName, Path.Combine(destDi.FullName, di.Name));
            }
        }

        /// <summary>
        /// 拷贝文件
        /// </summary>
        /// <param name="srcFile">源文件</param>
        /// <param name="destDir">目标目录.注意不包含文件名</param>
        public static void CopyFile(string srcFile, string destDir)
        {
            DirectoryInfo dir = new DirectoryInfo(destDir);
            string fileName = Path.GetFileName(srcFile);

            // A missing source file is ignored, and no target folder is created for it.
            if (!File.Exists(srcFile))
            {
                return;
            }

            if (!dir.Exists)
            {
                dir.Create();
            }

            File.Copy(srcFile, Path.Combine(dir.FullName, fileName),true);
        }


        #endregion

        #region File
        #endregion
    }
}
