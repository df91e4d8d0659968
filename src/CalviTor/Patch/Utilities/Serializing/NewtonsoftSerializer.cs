/*
 * Serializes objects to indented JSON and reads them back with Newtonsoft.Json, using
 * VersionConverter in both directions so IVersion values travel as strings.
 */
using CalviTor.Patch.Core.Serializing;
using Newtonsoft.Json;

namespace CalviTor.Patch.Utilities.Serializing
{
    public sealed class NewtonsoftSerializer : ISerializer
    {
        public string Serialize<TObject>(TObject obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented, new VersionConverter());
        }

        public TObject Deserialize<TObject>(string data)
        {
            return JsonConvert.DeserializeObject<TObject>(data, new VersionConverter());
        }
    }
}
