// Part of the backend server stand-in: the plain GET downloads of the app.
//   {WS_HOST}/text/operator_list.txt   {"payees":{"payee":[...]}}      (SSOperatorResource)
//   {WS_HOST}/text/billpay_list.txt    {"payees":{"payee":[...]}}      (SSBillPayeeResource)
//   {WS_HOST}/text/bank_list.txt       {"accountname":..,"banks":{"bank":[...]}} (SSResourceBankList)
//   {WS_HOST}/text/logodata/{code}.data  ESC/POS bytes the app writes to the printer as they are
//   {DOMAIN}/shopping/resources/shopping_list.aspx  {"Categories":[...]}  (SSShoppingResource)
//   {DOMAIN}/vms/image/..., {DOMAIN_IMAGE}/...  a tiny PNG
//   {DOMAIN}\tnc.html, refund.html, privacy.html  small HTML pages
// Paths are matched on their tail, so any prefix in the configured host (e.g. "/v4.13") works.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    public sealed class StaticFile
    {
        public int StatusCode { get; init; } = 200;
        public string ContentType { get; init; } = "text/plain; charset=utf-8";
        public byte[] Body { get; init; } = System.Array.Empty<byte>();
    }

    public static class StaticContent
    {
        /// <summary>A valid 1x1 grey PNG.</summary>
        private static readonly byte[] TinyPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNoAAAAggCBd81ytgAAAABJRU5ErkJggg==");

        /// <summary>
        /// The file for a GET path, or null when there is none (answered 404). An operator's or
        /// payee's image named by its file alone is listed at origin (the server's address as the
        /// app reached it) + "/vms/image/", since the rates page loads it as an address.
        /// </summary>
        public static StaticFile? Find(ServerState state, string path, string origin = "")
        {
            string lower = path.ToLowerInvariant();
            if (lower.EndsWith("/text/operator_list.txt"))
            {
                return Json(new JsonObject { ["payees"] = new JsonObject { ["payee"] = WithImageAddresses(state.Operators, origin) } });
            }
            if (lower.EndsWith("/text/billpay_list.txt"))
            {
                return Json(new JsonObject { ["payees"] = new JsonObject { ["payee"] = WithImageAddresses(state.BillPayees, origin) } });
            }
            if (lower.EndsWith("/text/bank_list.txt"))
            {
                return Json(new JsonObject
                {
                    ["accountname"] = state.BankAccountName,
                    ["banks"] = new JsonObject { ["bank"] = state.Banks.DeepClone() },
                });
            }
            int logo = lower.IndexOf("/text/logodata/");
            if (logo >= 0 && lower.EndsWith(".data"))
            {
                string code = path.Substring(logo + "/text/logodata/".Length);
                code = code.Substring(0, code.Length - ".data".Length);
                if (!KnownLogoCodes(state).Contains(code, StringComparer.OrdinalIgnoreCase))
                {
                    return null;
                }
                return new StaticFile { ContentType = "application/octet-stream", Body = LogoData(code) };
            }
            if (lower.EndsWith("/shopping/resources/shopping_list.aspx"))
            {
                return Json(new JsonObject { ["Categories"] = state.Shopping.DeepClone() });
            }
            if ((lower.Contains("/vms/image/") || lower.Contains("/shopping/resources/image/"))
                && (lower.EndsWith(".png") || lower.EndsWith(".jpg") || lower.EndsWith(".jpeg")))
            {
                return new StaticFile { ContentType = "image/png", Body = TinyPng };
            }
            if (lower.EndsWith(".html"))
            {
                string name = lower.Substring(lower.LastIndexOf('/') + 1);
                name = name.Substring(0, name.Length - ".html".Length);
                if (state.Pages.TryGetValue(name, out string? html))
                {
                    return new StaticFile { ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(html) };
                }
            }
            return null;
        }

        private static JsonNode WithImageAddresses(JsonArray list, string origin)
        {
            JsonArray copy = (JsonArray)list.DeepClone();
            foreach (JsonObject entry in copy.OfType<JsonObject>())
            {
                string image = entry["image"]?.GetValue<string>() ?? "";
                if (origin.Length > 0 && image.Length > 0 && !image.Contains("://"))
                {
                    entry["image"] = origin + "/vms/image/" + image;
                }
            }
            return copy;
        }

        private static StaticFile Json(JsonObject body)
        {
            return new StaticFile { Body = new UTF8Encoding(false).GetBytes(Envelope.Serialize(body)) };
        }

        private static IEnumerable<string> KnownLogoCodes(ServerState state)
        {
            foreach (JsonNode? node in state.Operators.Concat(state.BillPayees))
            {
                string? code = node?["code"]?.GetValue<string>();
                if (code != null)
                {
                    yield return code;
                }
            }
            yield return state.Branding.LogoCode;
        }

        /// <summary>
        /// ESC/POS "GS v 0" raster image, 16 x 8 dots: a frame with a pattern taken from the code,
        /// so each code prints a different small logo.
        /// </summary>
        public static byte[] LogoData(string code)
        {
            byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(code.ToUpperInvariant()));
            List<byte> bytes = new List<byte> { 0x1D, 0x76, 0x30, 0x00, 2, 0, 8, 0 };
            for (int row = 0; row < 8; row++)
            {
                if (row == 0 || row == 7)
                {
                    bytes.Add(0xFF);
                    bytes.Add(0xFF);
                }
                else
                {
                    bytes.Add((byte)(0x80 | (hash[row] & 0x7F)));
                    bytes.Add((byte)(0x01 | (hash[row + 7] & 0xFE)));
                }
            }
            bytes.Add(0x0A);
            return bytes.ToArray();
        }
    }
}
