/*
 * Checks how SSXMLParser reads a server reply and how the SSJSON readers take typed values from
 * it. ParseIt reports whether the reply has the expected shape. IsSuccess and Description come
 * from the Response part, and JSONResult holds the Data part that the readers work on. Each test
 * builds the parser from a literal reply and calls ParseIt before reading anything.
 */
using Lanvitec.VMS.Mobile;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    public class ReplyParsingTests
    {
        [Fact]
        public void SuccessReplyGivesStatusDescriptionAndData()
        {
            SSXMLParser xml = new SSXMLParser("{\"Lanvitec\":{\"Response\":{\"Status\":\"Success\",\"Description\":\"OK\"},\"Data\":{\"Token\":\"abc\",\"Count\":3,\"Rate\":\"2.50\",\"On\":true,\"List\":[{\"ID\":\"1\"}]}}}");

            Assert.True(xml.ParseIt());
            Assert.True(xml.IsSuccess);
            Assert.Equal("OK", xml.Description);
            Assert.Equal("abc", SSJSON.GetStringFromJSONObject(xml.JSONResult, "Token"));
            Assert.Equal(3, SSJSON.GetIntFromJSONObject(xml.JSONResult, "Count"));
            // Rate arrives as the string "2.50" yet reads back as the decimal 2.5, so the decimal
            // reader also accepts a numeric string.
            Assert.Equal(2.5m, SSJSON.GetDecimalFromJSONObject(xml.JSONResult, "Rate"));
            Assert.True(SSJSON.GetBoolFromJSONObject(xml.JSONResult, "On"));
            // JSONResult["List"][0] is the first element of the array, and the same readers work
            // on it as on the Data object itself.
            Assert.Equal("1", SSJSON.GetStringFromJSONObject(xml.JSONResult["List"][0], "ID"));
        }

        [Fact]
        public void FailureReplyWithoutDataParsesButIsNoSuccess()
        {
            SSXMLParser xml = new SSXMLParser("{\"Lanvitec\":{\"Response\":{\"Status\":\"Failed\",\"Description\":\"Invalid token\"}}}");

            // A well-formed reply whose status is not Success still parses: ParseIt true means the
            // shape was right, not that the call succeeded. With no Data part, JSONResult stays
            // null.
            Assert.True(xml.ParseIt());
            Assert.False(xml.IsSuccess);
            Assert.Equal("Invalid token", xml.Description);
            Assert.Null(xml.JSONResult);
        }

        [Theory]
        [InlineData("")]
        [InlineData("<html>Server Error</html>")]
        [InlineData("{\"Other\":{}}")]
        public void MalformedReplyFailsWithFormatMessage(string StrReply)
        {
            SSXMLParser xml = new SSXMLParser(StrReply);

            // Empty text, an HTML error page and JSON without the Lanvitec root all fail ParseIt,
            // and Description then starts with the format message.
            Assert.False(xml.ParseIt());
            Assert.False(xml.IsSuccess);
            Assert.StartsWith("Invalid Response Format.", xml.Description);
        }

        [Fact]
        public void JsonReadersKeepTheirTypeRules()
        {
            SSXMLParser xml = new SSXMLParser("{\"Lanvitec\":{\"Response\":{\"Status\":\"Success\",\"Description\":\"\"},\"Data\":{\"Num\":5,\"Text\":\"true\",\"Bad\":\"x\"}}}");
            // The result of ParseIt is not checked here, because the reply is well-formed and only
            // the readers are under test.
            xml.ParseIt();

            // a number is no string, a string is no bool, and a missing or bad value gives the default
            Assert.Equal("-", SSJSON.GetStringFromJSONObject(xml.JSONResult, "Num", "-"));
            Assert.False(SSJSON.GetBoolFromJSONObject(xml.JSONResult, "Text"));
            Assert.Equal(7, SSJSON.GetIntFromJSONObject(xml.JSONResult, "Bad", 7));
            Assert.Equal(9, SSJSON.GetIntFromJSONObject(xml.JSONResult, "Missing", 9));
            // Unlike the typed readers, which fall back to a default, the raw value reader gives
            // null for a missing key.
            Assert.Null(SSJSON.GetJsonValueFromJSONObject(xml.JSONResult, "Missing"));
        }
    }
}
