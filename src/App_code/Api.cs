/*
 * Client helpers for several SMS and WhatsApp HTTP gateways, plus message-encoding and
 * part-counting utilities. Most public methods build a URL or form body from their arguments, make
 * one blocking HttpWebRequest call, read the reply as a string and turn any exception into its
 * Message text, so failures come back as ordinary strings. The three async methods use a new
 * HttpClient per call instead. The nested Root, Status and Data classes are the JSON shape read by
 * the balance methods. The instance fields are shared state: UNICOD feeds sendmessageWahtsapp, url
 * is overwritten by it, and charplus sets U and E.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;

namespace FenveRen.App_code
{
    public class Api
    {
        /// <summary>
        /// U and E are always set together by charplus as opposites: U is true when the text
        /// contains a listed Arabic letter, E otherwise.
        /// </summary>
        private bool U = false;
        private bool E = true;
        /// <summary>
        /// Sent as given in the unicodetype form field of sendmessageWahtsapp; no method in this
        /// class assigns it.
        /// </summary>
        private string UNICOD = "E";
        /// <summary>
        /// Read as the POST body by uploadHttpRequest. sendmessageWahtsapp declares a local query
        /// that shadows this field, so it does not change it.
        /// </summary>
        private string query = string.Empty;
        /// <summary>
        /// Overwritten by sendmessageWahtsapp on each call; SendMsgWorld and SendMora declare
        /// locals of the same name, which shadow it.
        /// </summary>
        private string url = string.Empty;

        #region whatsapp api test
        /// <summary>
        /// Registers a phone with the gateway by GET and returns the raw reply. This method has no
        /// try/catch, so a network failure, or a non-success status raised by
        /// EnsureSuccessStatusCode, faults the returned task instead of being turned into text.
        /// Both arguments are concatenated into the query string as given.
        /// </summary>
        public async Task<string> AddPhoneToWhatsapp(string api_key, string phone)
        {
            var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, "https://api.textmebot.com/crud/phone_add.php?apikey=" + api_key + "&phone=" + phone + "&json=yes");
            var response = await client.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
        /// <summary>
        /// Checks a key against a password by GET. A non-success status throws in
        /// EnsureSuccessStatusCode and is caught, so the task completes with the exception message
        /// instead of faulting.
        /// </summary>
        public async Task<string> checkApikeyStatus(string api_key, string pass)
        {
            try
            {
                var client = new HttpClient();
            var requestmgs = new HttpRequestMessage(HttpMethod.Get, "https://api.textmebot.com/whatsapp/apikey_check.php?password=" + pass + "&apikey=" + api_key + "&json=yes");
            var response = await client.SendAsync(requestmgs);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            
        }
        /// <summary>
        /// Sends a text message by GET with recipient, key and text all URL-encoded, so spaces,
        /// '&amp;' or Arabic text cannot split the query string; e.g. message 'a&amp;b' travels as
        /// 'a%26b'. Returns the JSON reply or an exception message.
        /// </summary>
        public async Task<string> SendWhatsapp_Text(string api_key,string phone_reciever,string message)
        {
            try
            {
                var client = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, "https://api.textmebot.com/send.php?recipient=" + WebUtility.UrlEncode(phone_reciever) + "&apikey=" + WebUtility.UrlEncode(api_key) + "&text=" + WebUtility.UrlEncode(message) + "&return=json");
            var response = await client.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
           
        }
        #endregion
        /// <summary>
        /// Posts a form-encoded message and maps the status code at the start of the reply to a
        /// display string. The reply is read as 'code,...', and the text before the first comma
        /// picks the switch case.
        /// </summary>
        public string sendmessageWahtsapp(string USER_NAME, string PASSWRD, string SENDER, string RECIEVER, string MESSAGE)
        {
            string string_http_response = string.Empty;
            url = "https://www.gateway-portal.example/api/httpSchoolWhatsapp.aspx";
            // Every user value is URL-encoded; UNICOD is appended unencoded, which the form body
            // tolerates because it holds the single letter E.
            string query = "username=" + WebUtility.UrlEncode(USER_NAME) + "&password=" + WebUtility.UrlEncode(PASSWRD) + "&mobile=" + WebUtility.UrlEncode(RECIEVER) + "&unicodetype=" + UNICOD + "&message=" + WebUtility.UrlEncode(MESSAGE) + "&sender=" + WebUtility.UrlEncode(SENDER);
            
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
                string_http_response= sr.ReadLine();
                sr.Close();
                stream.Close();
                string message_warning = string.Empty;

                // Keeps the characters before the first comma, e.g. '105,abc' gives '105'. A reply
                // with no comma makes IndexOf return -1 and Substring throw, and a null reply
                // (empty body) throws as well; both end in the catch below.
                string code = string_http_response.Substring(0, string_http_response.IndexOf(","));
                // The listed error codes map to Arabic warning texts. Code 4 and every code not
                // listed return the same success text.
                switch (code)
                {
                    case "101":
                        message_warning = "معاملات خاطئة";
                        break;
                    case "104":
                        message_warning = "قد يكون اسم المستخدم او كلمة الملرور غير صحيح ";
                        break;
                    case "105":
                        message_warning = "رصيد غير كافي لارسال الرسالة";
                        break;
                    case "106":
                        message_warning = "unicode خاطئ";
                        break;
                    case "107":
                        message_warning = "اسم المرسل غير مسموح";
                        break;
                    case "108":
                        message_warning = "اسم المرسل غير موجود";
                        break;
                    case "4":
                        message_warning = "تم الارسال بنجاح";
                        break;
                    default:
                        message_warning = "تم الارسال بنجاح";
                        break;
                }
                return message_warning;
            }
            catch (Exception msg)
            {
                // Any failure, from connecting to parsing the reply, returns the exception message
                // followed by a line of Arabic text.
                return msg.Message + "\nلم يتم الاتصال بالانترنت ";
            }
        }

        /// <summary>
        /// Fetches a text file by plain GET and returns its first line, decoding with the system
        /// default encoding unless the reader finds a byte-order mark. sr and response start null
        /// and are set only once created, so the finally block can close whichever exist on both
        /// the success and the exception path.
        /// </summary>
        public string getDate()
        {
            System.Net.WebResponse response=null;
            StreamReader sr=null;
            try
            {                
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create("http://www.gateway-portal.example/Date/date.txt");
                myRequest.Method = "GET";
                response = myRequest.GetResponse();
                sr = new StreamReader(response.GetResponseStream(), Encoding.Default, true);
                return sr.ReadLine();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                if (sr != null) sr.Close();
                if (response != null) response.Close();
            } 
        }
        
        /// <summary>
        /// Posts postdata as a UTF-8 JSON body and returns the first line of the reply, or the
        /// exception message. The string is sent as given, so callers must pass already-serialized
        /// JSON.
        /// </summary>
        public string makejson(string urlstr, string postdata)
        {
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(urlstr);
                httpWebRequest.Method = "POST";

                byte[] data = Encoding.UTF8.GetBytes(postdata);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = data.Length;
                Stream stream = httpWebRequest.GetRequestStream();
                stream.Write(data, 0, data.Length);
                stream.Close();
                //POST

                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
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
        /// <summary>
        /// Sends an SMS as a URL-encoded form POST, with fixed priority and country-code fields
        /// appended, and returns the first reply line unparsed.
        /// </summary>
        public string SendMsgWorld(string username, string password, string sendername, string mobile, string message)
        {
            
            try
            {
                string url = "https://mshastra.com/sendurlcomma.aspx";
                string parameters = "user=" + WebUtility.UrlEncode(username) + "&pwd=" + WebUtility.UrlEncode(password) + "&mobileno=" + WebUtility.UrlEncode(mobile) + "&senderid=" + WebUtility.UrlEncode(sendername) + "&msgtext=" + WebUtility.UrlEncode(message) + "&priority=High&CountryCode=ALL";
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                myRequest.Method = "POST";
                byte[] data = Encoding.UTF8.GetBytes(parameters);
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

        /// <summary>
        /// Sends an SMS through another gateway as a form POST that asks for a plain-text reply;
        /// returns its first line or the exception message.
        /// </summary>
        public string SendMora(string username, string api_key, string sendername, string mobile, string message) 
        {

            try
            {
                // These are process-wide ServicePointManager settings, so they also apply to later
                // HttpWebRequest connections anywhere in the process, not just this one.
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                string url = "https://www.mora-sa.com/api/v1/sendsms?";
                string parameters = "api_key=" + WebUtility.UrlEncode(api_key) + "&username=" + WebUtility.UrlEncode(username) + "&numbers=" + WebUtility.UrlEncode(mobile) + "&sender=" + WebUtility.UrlEncode(sendername) + "&message=" + WebUtility.UrlEncode(message) + "&return=text";
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                myRequest.Method = "POST";
                byte[] data = Encoding.UTF8.GetBytes(parameters);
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

        /// <summary>
        /// Reads the account balance by GET and returns it as a decimal string. The whole body is
        /// deserialized into Root and only data.balance is read; e.g. a reply whose data object has
        /// balance 250 returns '250'. A reply without a data object leaves root.data null, and the
        /// resulting exception's message is returned instead.
        /// </summary>
        public string GetMoraBalance(string username, string api_key)
        {

            try
            {
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                //Request URL Format	https://www.mora-sa.com/api/v1/balance?api_key=[Your API Key]&username=[Business Username]
                string url = "https://www.mora-sa.com/api/v1/balance?api_key="+ api_key + "&username="+username;                
                WebRequest request = WebRequest.Create(url);
                request.Method = "GET";
                WebResponse myResp = request.GetResponse();
                System.IO.Stream stream = myResp.GetResponseStream();
                System.IO.StreamReader streamReader = new System.IO.StreamReader(stream);
                string strResponse = streamReader.ReadToEnd();
                streamReader.Close();
                myResp.Close();
                Root root = JsonConvert.DeserializeObject<Root>(strResponse);
                int balance = root.data.balance;
                return balance.ToString();                
            }
            catch (Exception msg)
            {
                return msg.Message;
            }
        }

        /// <summary>
        /// Same balance lookup as GetMoraBalance, but it sets a bind delegate on the ServicePoint
        /// so the client socket binds to a chosen local address. It does not set
        /// ServicePointManager itself and runs with whatever protocol settings are current in the
        /// process.
        /// </summary>
        public string GetMoraBalanceNew(string username, string api_key)
        {
            string strResponse;
            try
            {
                string url = "https://www.mora-sa.com/api/v1/balance?api_key=" + api_key + "&username=" + username;
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                System.Net.ServicePoint sp = webRequest.ServicePoint;
                // Returns the local endpoint for the outgoing socket: the MoraLocalAddress app
                // setting if present, else a fixed fallback, always with port 443. IPAddress.Parse
                // throws on a malformed setting, which fails the request into the catch. A
                // ServicePoint is kept per host, so the handler stays attached for later requests
                // to that host.
                sp.BindIPEndPointDelegate += delegate (ServicePoint servicePoint, IPEndPoint remoteEndPoint, int retryCount)
                {
                    Console.WriteLine("BindIPEndpoint called");
                    IPEndPoint endpoint = new IPEndPoint(IPAddress.Parse(System.Configuration.ConfigurationManager.AppSettings["MoraLocalAddress"] ?? "203.0.113.10"), 443);
                    return endpoint;
                };

                webRequest.Method = "GET";
                webRequest.ContentType = "application/x-www-form-urlencoded";
                HttpWebResponse httpResponseweb = (HttpWebResponse)webRequest.GetResponse();
                using (StreamReader reader = new StreamReader(httpResponseweb.GetResponseStream()))
                {
                    strResponse = reader.ReadToEnd();
                    reader.Close();
                }
                // Parsing happens after the using block, so the response stream is already closed;
                // only the buffered string is needed.
                Root root = JsonConvert.DeserializeObject<Root>(strResponse);
                int balance = root.data.balance;
                return balance.ToString();
            }
            catch (Exception msg)
            {
                return msg.Message;
            }
        }
        /// <summary>
        /// Overload of CreateHttpRequset in APPI with a filter: it posts query as form data and
        /// returns the first reply line only if it looks like plain text, else an empty string.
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
                string pageContent = "";
                StreamReader sr = new StreamReader(stream);
                // Checking EndOfStream first means ReadLine cannot return null here; an empty body
                // leaves pageContent as ''.
                if (!(sr.EndOfStream))
                {
                    var line = sr.ReadLine();

                    // The nested ifs act as one AND: the line is kept only if it contains none of
                    // '<', 'script', 'document' or '>'. E.g. '<html>' yields '', while 'OK:12' is
                    // returned.
                    if (!(line.Contains("<"))) if (!(line.Contains("script"))) if (!(line.Contains("document"))) if (!(line.Contains(">"))) pageContent += line;
                }
                   
                sr.Close();
                stream.Close();
                return pageContent;
            }
            catch (Exception msg)
            {
                return msg.Message;
            }
        }
        
        /// <summary>
        /// Posts body as JSON and returns the whole reply decoded as Windows-1252. method is fixed
        /// to POST, so the branch always runs; a null or empty body sends ContentLength 0. The
        /// request stream is opened and written before the try, so failures while sending propagate
        /// to the caller rather than becoming text.
        /// </summary>
        public string DoWebRequest(string address, string body)
        {
            string method = "POST";
            // Create the web request to call the endpoint.            
            var request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = method;            
            if (method == "POST")
            {
                if (!string.IsNullOrEmpty(body))
                {                    
                    var bytes = Encoding.UTF8.GetBytes(body);                    
                    request.ContentLength = bytes.Length;                    
                    request.ContentType = "application/json";                    
                    using (var stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                else
                {
                    request.ContentLength = 0;
                }
            }            
            // Set after the body is written, so this 15-second limit governs the GetResponse call
            // below.
            request.Timeout = 15000; // 15 sec            
            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
            string response = string.Empty;            
            try
            {
                // Get the response from the endpoint and convert it to a string.                
                using (var httpResponse = (HttpWebResponse)request.GetResponse())
                {                    
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.GetEncoding(1252)))
                    {                        
                        response = streamReader.ReadToEnd();
                    }
                }
            }
            catch (WebException ex)
            {
                // ProtocolError means the server answered with an error status such as 400 or 500;
                // its body is returned like a normal reply, read with the reader's default UTF-8
                // rather than 1252.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        response = reader.ReadToEnd();
                    }
                }
                else if (ex.Status == WebExceptionStatus.Timeout)
                {
                    // A timeout returns this fixed English text instead of the exception message.
                    response = "Request timeout is expired.";
                }
                else
                {
                    response = ex.Message;
                }
            }
            Console.WriteLine(response);
            return response;
        }
        /// <summary>
        /// GETs url and returns its first line, an empty string on an empty body, or the exception
        /// message.
        /// </summary>
        public string addgroup(string url)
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
        /// Returns the whole body via ReadToEnd, unlike addgroup, so multi-line replies come back
        /// intact.
        /// </summary>
        public string updategroup(string url)
        {
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse myResp = (HttpWebResponse)myRequest.GetResponse();
                StreamReader sr = new StreamReader(myResp.GetResponseStream());
                string pageContent = sr.ReadToEnd();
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
        /// Same behaviour as updategroup; only the url passed in differs.
        /// </summary>
        public string deletegroup(string url)
        {
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse myResp = (HttpWebResponse)myRequest.GetResponse();
                StreamReader sr = new StreamReader(myResp.GetResponseStream());
                string pageContent = sr.ReadToEnd();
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
        /// Posts the class field query as the form body, not a parameter, with keep-alive on and a
        /// timeout of 1,000,000 ms (about 16.7 minutes). Returns the first reply line or the
        /// exception message.
        /// </summary>
        public string uploadHttpRequest(string url)
        {
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                myRequest.Method = "POST";
                byte[] data = Encoding.UTF8.GetBytes(query);
                myRequest.ContentType = "application/x-www-form-urlencoded";
                myRequest.KeepAlive = true;
                myRequest.Timeout = 1000000;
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
        /// <summary>
        /// Same behaviour as addgroup: the first line of a GET reply, or the exception message.
        /// </summary>
        public string httpRequest(string url)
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
        /// Returns the whole body of a GET to url, or the exception message.
        /// </summary>
        public string authenticateUser(string url)
        {
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse myResp = (HttpWebResponse)myRequest.GetResponse();
                StreamReader sr = new StreamReader(myResp.GetResponseStream());
                string pageContent = sr.ReadToEnd();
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
        /// Builds a hex string of four characters per input character by passing each one through
        /// ToChar and concatenating the results.
        /// </summary>
        private string Unicode(string messg)
        {
            string returnString = string.Empty;
            for (int i = 0; i < messg.Length; i++)
            {
                returnString += ToChar(Convert.ToChar(messg.Substring(i, 1)));
            }
            return returnString;
        }

        /// <summary>
        /// UnicodeEncoding is UTF-16 little-endian, so StrBytes[0] is the low byte and StrBytes[1]
        /// the high byte. The high byte is written with ToString() and the low byte in hex, then
        /// padded; e.g. 'A' gives bytes {0x41,0x00}, '0'+'41' = '041', padded to '0041', and U+0628
        /// gives {0x28,0x06}, '6'+'28' = '628', padded to '0628'.
        /// </summary>
        private string ToChar(char ch)
        {
            System.Text.UnicodeEncoding myUniCodeEncoding = new System.Text.UnicodeEncoding();
            byte[] StrBytes = myUniCodeEncoding.GetBytes(System.Convert.ToString(ch));
            return ToHexaDecimal(StrBytes[1].ToString() + StrBytes[0].ToString("X"));
        }
        /// <summary>
        /// add 0 to the beginning for Unicode of the letter
        /// </summary>
        /// <param name="messg"></param>
        /// <returns></returns>
        private string ToHexaDecimal(string messg)
        {
            string strHexaDecimal = string.Empty;
            // Left-pads to four characters; any other length, including 5 or more, matches no case
            // and returns an empty string.
            switch (messg.Length)
            {
                case 1:
                    strHexaDecimal = "000" + messg;
                    break;
                case 2:
                    strHexaDecimal = "00" + messg;
                    break;
                case 3:
                    strHexaDecimal = "0" + messg;
                    break;
                case 4:
                    strHexaDecimal = messg;
                    break;
            }
            return strHexaDecimal;
        }
        #region utf8
        /// <summary>
        /// Sets U/E by script and counts message parts. Arabic text allows 70 characters in the
        /// first part and 64 in each later one; other text allows 160, then 146. E.g. 150 Arabic
        /// characters: 150-70=80, 80-64=16, 16-64&lt;0, so 3 parts; an empty message gives 0.
        /// </summary>
        private void charplus(string msg)
        {
            int count = 0;
            int mLen = msg.Length;
            if (arabicMesge(msg) == 1)
            {
                U = true; E = false;
                int mesgLength = msg.Length;
                int counter = 0;
                while (mesgLength > 0)
                {
                    if (counter == 0)
                        mesgLength -= 70;
                    else
                        mesgLength -= 64;
                    counter++;
                }
                count = counter;
            }
            else
            {
                E = true; U = false;
                int mesgLength = msg.Length;
                int counter = 0;
                while (mesgLength > 0)
                {
                    if (counter == 0)
                        mesgLength -= 160;
                    else
                        mesgLength -= 146;
                    counter++;
                }
                count = counter;
            }
        }
        /// <summary>
        /// Returns 1 as soon as any character of strText appears in the fixed letter set below,
        /// else 0; an empty string returns 0. Only the listed letters count, so text with other
        /// Arabic-block characters alone returns 0.
        /// </summary>
        private int arabicMesge(string strText)
        {
            string strAlefBa = "دجحخهعغفقثصضطكمنتالبيسشظزوةىلارؤءئإلإألأآلآ";
            int count = strText.Length;
            for (int i = 0; i < count; i++)
            {
                if (strAlefBa.IndexOf(strText.ElementAt(i)) != -1)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Translates a string into its hex value
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns>Hex value of input string</returns>
        private static string ToHexString(string input)
        {
            StringBuilder result = new StringBuilder();
            foreach (char item in input)
            {
                // {0:x4} writes each UTF-16 code unit as four lowercase hex digits, and the final
                // ToUpper capitalizes them; e.g. 'A' gives '0041' and U+06A9 gives '06A9'.
                result.Append(String.Format("{0:x4}", (int)item));
            }
            return result.ToString().ToUpper();
        }
        /// <summary>
        /// Translate Char To Unicode
        /// </summary>
        /// <param name="input">Input string</param>
        /// <returns>Hex value of input string with 4 character per one char</returns>
        public string StrToHex(string input)
        {
            StringBuilder result = new StringBuilder();
            foreach (char i in input)
            {
                // Same four-digit form as ToHexString but left lowercase, e.g. U+06A9 gives
                // '06a9'. A character outside the Basic Multilingual Plane is two code units, so
                // it yields eight digits.
                result.Append(Convert.ToString((int)i, 16).PadLeft(4, '0'));
            }
            return result.ToString();
        }

        /// <summary>
        /// Percent-encodes the UTF-8 bytes of chr in lowercase hex, e.g. 'A' gives '%41' and U+0628
        /// gives '%d8%a8'.
        /// </summary>
        private static string ToHexString2(string chr)
        {
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
            // Byte values of a single character.
            byte[] decUTF8Value = utf8.GetBytes(chr.ToString());

            // Convert the values to base 16 (standard HTML encoding).
            StringBuilder decUTF8toHex = new StringBuilder();
            for (int ctr = 0; ctr < decUTF8Value.Length; ctr++)
            {
                decUTF8toHex.AppendFormat("%{0}", Convert.ToString(decUTF8Value[ctr], 16));
            }
            return decUTF8toHex.ToString();
        }
        #endregion
        /// <summary>
        /// Data, Status and Root mirror the balance reply's JSON; Json.NET matches property names
        /// case-insensitively by default, so these lowercase names bind to the JSON fields of the
        /// same names.
        /// </summary>
        public class Data
        {
            public string message { get; set; }
            public int code { get; set; }
            public int ref_id { get; set; }
            public int balance { get; set; }
        }

        public class Status
        {
            public int code { get; set; }
            public string message { get; set; }
            public bool error { get; set; }
            public List<object> validation_errors { get; set; }
        }

        /// <summary>
        /// Top-level object deserialized by both balance methods; they read only data.balance and
        /// ignore status.
        /// </summary>
        public class Root
        {
            public Status status { get; set; }
            public Data data { get; set; }
        }
    }
}
