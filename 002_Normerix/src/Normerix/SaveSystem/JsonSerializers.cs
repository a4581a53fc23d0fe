/*
 * Two serializers that turn data into JSON text and encode it as bytes, using UTF-8 unless another
 * encoding is given. Decoding reverses both steps, so bytes must be read with the encoding they
 * were written with. One uses Unity's JsonUtility; the other uses Newtonsoft.Json with its own
 * settings.
 */
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Normerix.SaveSystem
{
    public sealed class JsonUtilitySerializer : ISerializer
    {
        private readonly bool _prettyPrint;
        private readonly Encoding _encoding;

        public JsonUtilitySerializer(bool prettyPrint = true, Encoding encoding = null)
        {
            _prettyPrint = prettyPrint;
            _encoding = encoding ?? Encoding.UTF8;
        }

        public byte[] Serialize<T>(T data)
        {
            // JsonUtility follows Unity's serialization rules, so only fields Unity would
            // serialize appear in the output.
            string json = JsonUtility.ToJson(data, _prettyPrint);
            return _encoding.GetBytes(json);
        }

        public T Deserialize<T>(byte[] rawData)
        {
            string json = _encoding.GetString(rawData);
            return JsonUtility.FromJson<T>(json);
        }
    }

    public class NewtonsoftJsonSerializer : ISerializer
    {
        private readonly JsonSerializerSettings _settings;
        private readonly Encoding _encoding;

        public NewtonsoftJsonSerializer(JsonSerializerSettings settings = null, Encoding encoding = null)
        {
            // Defaults: indented output, reference loops skipped instead of throwing, and type
            // names written when the runtime type differs from the declared one. Passed-in
            // settings replace all of these rather than merging with them.
            _settings = settings ?? new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                TypeNameHandling = TypeNameHandling.Auto
            };

            _encoding = encoding ?? Encoding.UTF8;
        }

        public byte[] Serialize<T>(T data)
        {
            string json = JsonConvert.SerializeObject(data, _settings);
            return _encoding.GetBytes(json);
        }

        public T Deserialize<T>(byte[] rawData)
        {
            string json = _encoding.GetString(rawData);
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }
    }
}
