// Part of the backend server stand-in: the form fields of one request. The app sends
// application/x-www-form-urlencoded bodies (values URL-encoded, keys plain) and only the first value
// of each key.
using Microsoft.AspNetCore.Http;

namespace Stubs.Server
{
    public sealed class FormData
    {
        private readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>(StringComparer.Ordinal);

        public FormData()
        {
        }

        public FormData(IFormCollection form)
        {
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in form)
            {
                m_Fields[pair.Key] = pair.Value.Count > 0 ? pair.Value[0] ?? "" : "";
            }
        }

        /// <summary>The field's value, or "" when it was not sent.</summary>
        public string Get(string name)
        {
            return m_Fields.TryGetValue(name, out string? value) ? value : "";
        }

        public bool Has(string name)
        {
            return m_Fields.ContainsKey(name);
        }
    }
}
