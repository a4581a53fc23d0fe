/*
 * Converts a value to bytes and back; each implementation picks the format and encoding.
 */
namespace Normerix.SaveSystem
{
    public interface ISerializer
    {
        byte[] Serialize<T>(T data);
        T Deserialize<T>(byte[] rawData);
    }
}
