// Stand-in for Mono.Android's Java.IO.File: a path on this machine's file system.
namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath
        {
            get { return System.IO.Path.GetFullPath(Path); }
        }
    }
}
