/*
 * Wraps two blocking HttpWebRequest calls, a plain GET and a form-encoded POST, that each return
 * only the first line of the reply. Any exception is caught and its Message is returned in the
 * same string slot as a reply.
 */
using System;
using System.Text;
using System.Net;
using System.IO;

namespace FenveRen.App_code
{
    public class APPI
    {
        /// <summary>
        /// Sends a GET (the WebRequest default) and returns the first body line; an empty body
        /// yields an empty string rather than null.
        /// </summary>
        public string CreateHttpRequset1(string url)
        {
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse myResp = (HttpWebResponse)myRequest.GetResponse();
                StreamReader sr = new StreamReader(myResp.GetResponseStream());
                string pageContent = sr.ReadLine() ?? string.Empty;
                sr.Close();
                myResp.Close();
                return pageContent;
            }
            catch (Exception msg)
            {
                return msg.Message;
            }
        }
        /// <summary>
        /// Posts query as UTF-8 form data, with ContentLength set to the byte count rather than the
        /// character count, and returns the first reply line, which is null on an empty body.
        /// </summary>
        public string CreateHttpRequset(string url, string query)
        {
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                myRequest.Method = "POST";
                byte[] data = Encoding.UTF8.GetBytes(query);
                myRequest.ContentType = "application/x-www-form-urlencoded";
                myRequest.ContentLength = data.Length;
                Stream stream = myRequest.GetRequestStream();
                stream.Write(data, 0, data.Length);
                stream.Close();
                //POST

                HttpWebResponse httpResponse = (HttpWebResponse)myRequest.GetResponse();
                stream = httpResponse.GetResponseStream();
                StreamReader sr = new StreamReader(stream);

                string string_http_response = sr.ReadLine();
                sr.Close();
                stream.Close();
                return string_http_response;
            }
            catch (Exception msg)
            {
                return msg.Message;
            }
        }
    }
}
