using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

namespace ClerkLibrary.Equipment.Helpers
{
    /// <summary>
    /// Converts to and from JSON with DataContractJsonSerializer and UTF-8. The keys come from the
    /// DataMember names.
    /// </summary>
    public static class JsonSerializer
    {
        /// <summary>
        /// generic method to serialize any object
        /// </summary>
        /// <typeparam name="T">class type</typeparam>
        /// <param name="entity">this entity will be serialized</param>
        /// <returns>serialized string</returns>
        public static string Serialize<T>(T entity)
        {         
            byte[] jsonObjectBytes;
            using (MemoryStream stream = new MemoryStream())
            {
                // The serializer is built for the static type T, so T should be the concrete type
                // being written.
                var ser = new DataContractJsonSerializer(typeof(T));
                ser.WriteObject(stream, entity);
                jsonObjectBytes = stream.ToArray();
            }
            return Encoding.UTF8.GetString(jsonObjectBytes, 0, jsonObjectBytes.Length);
        }

        /// <summary>
        /// Generic method to deserialize json string to specified type T
        /// </summary>
        /// <typeparam name="T">type to deserilize</typeparam>
        /// <param name="json">source string</param>
        /// <returns>deserialized object</returns>
        public static T Deserialize<T>(string json) where T : class
        {
            object result;
            // A null json string throws here, before any deserialization.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                var ser = new DataContractJsonSerializer(typeof(T));
                result = ser.ReadObject(stream);
            }
            return result as T;
        }
    }
}
