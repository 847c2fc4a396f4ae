/*
 * File format codes with fixed values: Storage 0, File 3, Any 4 and DocFile 5.
 */
namespace BrilaRix.Runtime.Panmark
{
    public enum FileFormat
    {
        Storage = 0,
        File = 3,
        Any = 4,
        DocFile = 5
    }
}
