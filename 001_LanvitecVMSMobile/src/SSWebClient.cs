/*
 * Extends HttpClient with blocking methods that wait on its async calls and return strings, bytes
 * or a written file. Because each call waits on the task, request failures surface as an
 * AggregateException around the inner error.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Collections.Specialized;
using System.Web;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebClient : HttpClient
    {

        public string DownloadString(string StrHost)
        {
            var task = GetStringAsync(StrHost);
            task.Wait();

            return task.Result;
        }

        public byte[] DownloadData(string StrHost)
        {
            var task = GetStreamAsync(StrHost);
            task.Wait();


            // The whole response is buffered in memory first; DownloadFile does the same before
            // writing, and File.Create replaces any existing file.
            MemoryStream ms = new MemoryStream();
            task.Result.CopyTo(ms);

            return ms.ToArray();
        }


        public void DownloadFile(string StrHost, string StrDestination)
        {
            var task = GetStreamAsync(StrHost);
            task.Wait();
            MemoryStream ms = new MemoryStream();
            task.Result.CopyTo(ms);

            using (FileStream fs = File.Create(StrDestination))
            {
                fs.Write(ms.ToArray(), 0, (int)ms.Length);
            }
        }

        public byte[] UploadValues(string StrHost, NameValueCollection values)
        {
            string BodyContent = "";
            for (int i = 0; i < values.Count; i++)
            {
                // Takes only the first value of each key and URL-encodes values but not keys, so
                // {a:"x y", b:"1"} becomes "a=x+y&b=1".
                BodyContent += values.Keys[i] + "=" + HttpUtility.UrlEncode(values.GetValues(i)[0]);
                if (i < values.Count - 1)
                {
                    BodyContent += "&";
                }
            }
            
            var content = new StringContent(BodyContent, Encoding.UTF8, "application/x-www-form-urlencoded");
            var response = PostAsync(StrHost, content);
            response.Wait();

            // The body is read whatever the HTTP status, since PostAsync does not fail on error
            // codes.
            var data = response.Result.Content.ReadAsByteArrayAsync();
            data.Wait();

            return data.Result;
        }
    }
}
