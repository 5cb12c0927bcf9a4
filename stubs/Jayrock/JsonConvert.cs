// Stand-in for the Jayrock JSON library, which no package registry serves: only the member that
// TaskMaster calls, handed on to System.Text.Json. Dictionaries become objects and lists arrays,
// written compact, with no escaping beyond what JSON needs.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Jayrock.Json
{
}

namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static string ExportToString(object value)
        {
            return JsonSerializer.Serialize(value, options);
        }
    }
}
