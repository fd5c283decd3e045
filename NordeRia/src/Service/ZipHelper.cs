/*
 * Extracts the files and folders of a zip archive into a target folder with SharpZipLib,
 * optionally with a password and optionally keeping files that already exist. No exception is
 * caught here, so a missing archive or a failed read reaches the caller.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace NordeRia.Service
{
    /// <summary>
    /// 解压更新包
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 解压 zipFile 到 targetDir；password 为空表示无密码；overwrite 为 false 时保留已有文件
        /// </summary>
        public static void UnZip(string zipFile, string targetDir, string password, bool overwrite)
        {
            Directory.CreateDirectory(targetDir);
            using (ZipFile zip = new ZipFile(zipFile))
            {
                if (!string.IsNullOrEmpty(password))
                {
                    zip.Password = password;
                }
                foreach (ZipEntry entry in zip)
                {
                    // Entries whose resolved path does not start with the resolved target folder,
                    // such as names containing "..", are skipped.
                    string path = Path.GetFullPath(Path.Combine(targetDir, entry.Name));
                    if (!path.StartsWith(Path.GetFullPath(targetDir)))
                    {
                        continue;
                    }
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    if (File.Exists(path) && !overwrite)
                    {
                        continue;
                    }
                    // An archive may list a file without a separate entry for its folder, so the
                    // parent folder is created here. File.Create truncates a file that is being
                    // replaced.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (Stream input = zip.GetInputStream(entry))
                    using (FileStream output = File.Create(path))
                    {
                        input.CopyTo(output);
                    }
                }
            }
        }
    }
}
