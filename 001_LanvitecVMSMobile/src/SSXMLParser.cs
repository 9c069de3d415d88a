/*
 * Parses a service response string as JSON and exposes its status, description and data. Create it
 * with the content, call ParseIt, then read the results; before parsing, Status is None and
 * IsSuccess is false. SSJSONParser only forwards its constructor, so it behaves identically.
 */
using System.Json;

namespace Lanvitec.VMS.Mobile
{
    public class SSJSONParser : SSXMLParser
    {
        public SSJSONParser(string StrContent) : base(StrContent)
        {
        }
    }
    /// <summary>
    /// Despite the name, the content is parsed as JSON. The expected shape is
    /// Lanvitec.Response.Status and Description, plus an optional Lanvitec.Data.
    /// </summary>
    public class SSXMLParser
    {
        private string XML_PREFIX = "<string xmlns=\"http://service.example/\">";
        private string XML_POSTFIX = "</string>";
        private string m_StrError = "";
        private string m_StrContent = "";
        private string m_StrJSONContent = "";
        private System.Json.JsonValue m_JSONResult = null;
        private string m_StrStatus = "None";
        private string m_StrDescription = "";
        public SSXMLParser(string StrContent)
        {
            m_StrContent = StrContent;
        }
        /// <summary>
        /// Copies the raw content into the JSON field on each call, so calling again re-parses the
        /// same input.
        /// </summary>
        public bool ParseIt()
        {
            m_StrJSONContent = m_StrContent;
            return GetXMLHeader();
        }
        private bool GetXMLHeader()
        {
            // Empty content fails before parsing, with the message placed in Description.
            if (m_StrJSONContent.Length <= 0)
            {
                Error("Invalid Response Format.");
                return false;
            }
            try
            {
                JsonValue jsonValue = JsonValue.Parse(m_StrJSONContent);
                JsonValue jsonHeader = jsonValue["Lanvitec"];
                JsonValue jsonResponse = jsonHeader["Response"];
                // A missing Lanvitec, Response or Status key throws, and that lands in the outer
                // catch as a format failure.
                m_StrStatus = (string)jsonResponse["Status"];
                // Status is stored before Description is read, so a response without Description
                // returns false yet keeps the parsed Status.
                m_StrDescription = (string)jsonResponse["Description"];
                // Data is optional: a missing Data key is swallowed, and JSONResult keeps its
                // earlier value, which is null on a first parse.
                try
                {
                    m_JSONResult = jsonHeader["Data"];
                }
                catch
                {
                }
            }
            catch (System.Exception ex)
            {
                Error("Invalid Response Format." + ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Also writes the message to Description, so callers read failure text the same way as
        /// service text.
        /// </summary>
        private void Error(string StrError)
        {
            m_StrError = StrError;
            m_StrDescription = StrError;
        }
        /// <summary>
        /// Exact, case-sensitive match on Success.
        /// </summary>
        public bool IsSuccess { get { return Status.Equals("Success"); } }
        public string Status { get { return m_StrStatus; } }
        public string Description { get { return m_StrDescription; } }
        public string JSONContent { get { return m_StrJSONContent; } }
        public JsonValue JSONResult { get { return m_JSONResult; } }
    }
}
