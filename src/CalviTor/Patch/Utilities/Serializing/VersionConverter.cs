/*
 * Stores IVersion values in JSON as a plain string, written with ToString and read back by
 * building a Version from that string.
 */
using CalviTor.Patch.Core.Versioning;
using Newtonsoft.Json;

namespace CalviTor.Patch.Utilities.Serializing
{
    public sealed class VersionConverter : JsonConverter<IVersion>
    {
        public override void WriteJson(JsonWriter writer, IVersion value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }

        public override IVersion ReadJson(JsonReader reader, System.Type objectType, IVersion existingValue,
            bool hasExistingValue, JsonSerializer serializer)
        {
            // Reads the token as a string and passes it to the Version constructor; no other token
            // types are handled here.
            return new Core.Versioning.Version((string)reader.Value);
        }
    }
}
