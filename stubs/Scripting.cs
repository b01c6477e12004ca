// Stand-in for Windows' Scripting.FileSystemObject (a COM library; there is no COM here): only
// the members the program calls, on the local file system.
using System.IO;
using System.Runtime.InteropServices;

namespace Scripting
{
    public enum IOMode
    {
        ForReading = 1
    }

    public enum Tristate
    {
        TristateUseDefault = -2
    }

    public class TextStream
    {
    }

    [ComImport]
    [Guid("DE115E7B-D346-4582-8014-DAEA80B32D9D")]
    [CoClass(typeof(FileSystemObjectClass))]
    public interface FileSystemObject
    {
        bool FolderExists(string path);
        void CreateFolder(string path);
        bool FileExists(string path);
        TextStream OpenTextFile(string path, IOMode mode, bool create, Tristate format);
    }

    public class FileSystemObjectClass : FileSystemObject
    {
        public bool FolderExists(string path)
        {
            return Directory.Exists(path);
        }

        public void CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// The stub only checks for the file or creates it, ignores mode and format, and returns a
        /// TextStream with no members, whereas the COM method returns a stream that reads the file.
        /// </summary>
        public TextStream OpenTextFile(string path, IOMode mode, bool create, Tristate format)
        {
            if (!File.Exists(path))
            {
                if (!create)
                {
                    throw new FileNotFoundException("File not found", path);
                }
                File.Create(path).Close();
            }
            return new TextStream();
        }
    }
}
