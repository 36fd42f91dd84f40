using System.IO;

namespace Mivolin.Common.IO
{
    public class FileManager
    {
        /// <summary>
        /// Creates a new, empty directory under the temporary path.
        /// </summary>
        public DirectoryInfo CreateTemporaryDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }
    }
}
