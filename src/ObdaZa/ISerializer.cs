/*
 * Turns objects into text and back; SerializerJson does it with JSON.
 */
namespace ObdaZa
{
    public interface ISerializer
    {
        string Serialize<T>(T obj, bool readableOutput = false) where T : class, new();

        T Deserialize<T>(string json) where T : class, new();
    }
}
