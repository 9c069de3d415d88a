// Part of the backend server stand-in: the JSON envelope every web-service answer is wrapped in.
// {"Lanvitec":{"Response":{"Status":"Success"|"Failed","Description":"..."},"Data":{...}}}
// The app reads Status with an exact, case-sensitive "Success" test, and it clears its session when
// a failed Description is exactly "Invalid token".
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// One answer of a web-service function.
    /// </summary>
    public sealed class Reply
    {
        public const string StatusSuccess = "Success";
        public const string StatusFailed = "Failed";

        public string Status { get; }
        public string Description { get; }
        public JsonObject? Data { get; }

        private Reply(string status, string description, JsonObject? data)
        {
            Status = status;
            Description = description;
            Data = data;
        }

        public bool IsSuccess
        {
            get { return Status == StatusSuccess; }
        }

        public static Reply Ok(JsonObject? data, string description = "Success")
        {
            return new Reply(StatusSuccess, description, data);
        }

        public static Reply Fail(string description)
        {
            return new Reply(StatusFailed, description, null);
        }
    }

    /// <summary>
    /// Turns a reply into the bytes the app parses: UTF-8 without BOM, no JSON null anywhere.
    /// </summary>
    public static class Envelope
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static string ToJson(Reply reply)
        {
            JsonObject response = new JsonObject
            {
                ["Status"] = reply.Status,
                ["Description"] = reply.Description,
            };
            JsonObject root = new JsonObject
            {
                ["Response"] = response,
            };
            if (reply.Data != null)
            {
                root["Data"] = reply.Data;
            }
            JsonObject envelope = new JsonObject
            {
                ["Lanvitec"] = root,
            };
            return envelope.ToJsonString(Options);
        }

        public static byte[] ToBytes(Reply reply)
        {
            return new UTF8Encoding(false).GetBytes(ToJson(reply));
        }

        public static string Serialize(JsonNode node)
        {
            return node.ToJsonString(Options);
        }
    }
}
