/*
 * Holds the workspace name, can recreate the workspace, and reads a file's bytes.
 */
namespace WELVEBEX.IO.FileSystem
{
    public interface IFileManager
    {
        string WorkspaceName { get; set; }

        void TryRecreateWorkspace();

        byte[] ReadAllBytes(string filePath);
    }
}
