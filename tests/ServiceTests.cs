/*
 * Integration tests of Api's calls to outside messaging services and of its plain HTTP helpers.
 * The service tests rely on gateways that answer as the assertions expect. Those gateways append
 * each accepted message as a tab-separated line to the file named by GATEWAYS_LOG, and LastSent
 * reads that file back. The HTTP helper test starts its own HttpListener on a free loopback port,
 * with a background echo thread. Each helper's answer then shows the method, path, content type
 * and body it sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FenveRen.App_code;
using Xunit;

// GetMoraBalanceNew binds every later connection to the proxy to one fixed local port, and the
// database tests change the current directory: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenveRen.Tests
{
    // Run under stubs/with-stand-ins.sh: the outside services are gateways.py, with the
    // accounts of stubs/accounts.json.
    public class ServiceTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets its own Api.
        /// </summary>
        private readonly Api api = new Api();
        /// <summary>
        /// The text mixes Arabic with #, +, &amp; and %, which change meaning in a URL or form body
        /// unless encoded. The log checks show it arrives unchanged.
        /// </summary>
        private const string Homework = "الواجب #3: صفحة 10 + 11 & المراجعة 100%";

        // The last message that the stand-in accepted: service, sender, number and text.
        private static string LastSent()
        {
            // This reads the whole log and keeps only the last line, the most recent accepted
            // send. If GATEWAYS_LOG is unset, ReadAllLines gets null and throws.
            return File.ReadAllLines(Environment.GetEnvironmentVariable("GATEWAYS_LOG")).Last();
        }

        [Fact]
        public void TextMeBot_adds_a_phone_checks_the_key_and_sends_from_that_phone()
        {
            // The three steps depend on each other. The phone added to tmb-key-1 is the one the
            // key status reports and the one the send goes out from. Each call returns a task, and
            // .Result waits for it.
            Assert.Contains("\"success\"", api.AddPhoneToWhatsapp("tmb-key-1", "966511111111").Result);
            Assert.Contains("\"phone\": \"966511111111\"", api.checkApikeyStatus("tmb-key-1", "tmb-pass-1").Result);
            Assert.Equal("{\"status\": \"success\", \"message\": \"Sent to 966522222222 from 966511111111\"}",
                api.SendWhatsapp_Text("tmb-key-1", "966522222222", Homework).Result);
            // Log fields, in order: service, sending phone, receiving number and text.
            Assert.Equal("textmebot\t966511111111\t966522222222\t" + Homework, LastSent());
        }

        [Fact]
        public void TextMeBot_refuses_a_wrong_password_an_unknown_key_and_a_key_without_phone()
        {
            Assert.Contains("do not match", api.checkApikeyStatus("tmb-key-1", "wrong").Result);
            Assert.Contains("Invalid API key", api.SendWhatsapp_Text("no-such-key", "966522222222", "hi").Result);
            // tmb-key-2 is a known key with no phone added, as the expected message shows.
            Assert.Contains("No phone added", api.SendWhatsapp_Text("tmb-key-2", "966522222222", "hi").Result);
        }

        [Fact]
        public void Portal_answer_code_is_told_in_arabic()
        {
            // Each call varies one thing (password, account, sender or an empty number) to draw a
            // different answer code. sendmessageWahtsapp turns that code into the Arabic text
            // compared here.
            Assert.Equal("تم الارسال بنجاح", api.sendmessageWahtsapp("school1", "secret1", "SCHOOL", "966533333333", Homework));
            // The log is checked right after the one successful send, before the refused calls.
            Assert.Equal("portal\tSCHOOL\t966533333333\t" + Homework, LastSent());
            Assert.Equal("قد يكون اسم المستخدم او كلمة الملرور غير صحيح ", api.sendmessageWahtsapp("school1", "wrong", "SCHOOL", "966533333333", "hello"));
            Assert.Equal("رصيد غير كافي لارسال الرسالة", api.sendmessageWahtsapp("school2", "secret2", "POOR", "966533333333", "hello"));
            Assert.Equal("اسم المرسل غير مسموح", api.sendmessageWahtsapp("school1", "secret1", "OTHER", "966533333333", "hello"));
            Assert.Equal("معاملات خاطئة", api.sendmessageWahtsapp("school1", "secret1", "SCHOOL", "", "hello"));
        }

        [Fact]
        public void GetDate_reads_the_portal_date()
        {
            // This passes only when the portal's date matches the machine's local date in
            // yyyy-MM-dd form.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), api.getDate());
        }

        [Fact]
        public void Mshastra_sends_to_each_number_and_refuses_a_wrong_password_or_short_balance()
        {
            // Two comma-separated numbers give "2 numbers", and the last log line names the second
            // one, 966555555555.
            Assert.Equal("Send Successful to 2 numbers", api.SendMsgWorld("world1", "wpass1", "WORLD", "966544444444,966555555555", Homework));
            Assert.Equal("mshastra\tWORLD\t966555555555\t" + Homework, LastSent());
            Assert.Equal("Invalid Username or Password", api.SendMsgWorld("world1", "wrong", "WORLD", "966544444444", "hello"));
            // The same two numbers are refused for world2 because of its balance.
            Assert.Equal("No Balance", api.SendMsgWorld("world2", "wpass2", "WORLD", "966544444444,966555555555", "hello"));
        }

        [Fact]
        public void Mora_send_lowers_the_balance_that_both_balance_calls_read()
        {
            // The balance is read first rather than fixed, because earlier sends in the same
            // gateway run may have lowered it. Two numbers lower it by two, and GetMoraBalance and
            // GetMoraBalanceNew must both report the new value.
            int before = int.Parse(api.GetMoraBalance("mora1", "mora-key-1"));
            Assert.Equal("Sent to 2 numbers", api.SendMora("mora1", "mora-key-1", "MORA", "966566666666,966577777777", Homework));
            Assert.Equal("mora\tMORA\t966577777777\t" + Homework, LastSent());
            Assert.Equal((before - 2).ToString(), api.GetMoraBalance("mora1", "mora-key-1"));
            Assert.Equal((before - 2).ToString(), api.GetMoraBalanceNew("mora1", "mora-key-1"));
        }

        [Fact]
        public void Mora_refuses_a_wrong_key()
        {
            Assert.Equal("Invalid username or api_key", api.SendMora("mora1", "wrong", "MORA", "966566666666", "hello"));
            Assert.Contains("Object reference not set", api.GetMoraBalance("mora1", "wrong"));
        }

        [Fact]
        public void GetSenderNames_asks_the_provider_for_the_stored_account()
        {
            // Only the account is stored. The comma-joined list of two names is expected from the
            // provider for school1.
            DatabaseTests.MakeDatabase(true, new object[] { 1, "school1", "secret1", "", "", "", "", "SCHOOL" });
            Assert.Equal("SCHOOL,SCHOOL-2", new DataInfo().getSenderNames());
        }

        [Fact]
        public void Url_calls_send_their_method_and_body_and_read_the_answer()
        {
            // Binding port 0 lets the system pick a free port. The probe is stopped at once so
            // that HttpListener can take that port on 127.0.0.1.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // A background thread cannot keep the test process alive. Stopping the listener in
            // finally makes GetContext throw, which ends Echo.
            new Thread(() => Echo(listener)) { IsBackground = true }.Start();
            string url = "http://127.0.0.1:" + port;
            APPI appi = new APPI();
            try
            {
                // The expected strings show which helpers POST with a JSON or form content type
                // and which send a GET with no body. They also show that each helper returns the
                // response body as text.
                Assert.Equal("POST /json application/json {\"a\":1}", api.makejson(url + "/json", "{\"a\":1}"));
                Assert.Equal("POST /do application/json {\"b\":2}", api.DoWebRequest(url + "/do", "{\"b\":2}"));
                // A 404 still gives its body back from DoWebRequest instead of an error.
                Assert.Equal("no such path: /missing", api.DoWebRequest(url + "/missing", "{}"));
                Assert.Equal("POST /form application/x-www-form-urlencoded a=1", api.CreateHttpRequset(url + "/form", "a=1"));
                api.sendmessageWahtsapp("school1", "secret1", "SCHOOL", "966533333333", "hello");
                Assert.Equal("POST /upload", api.uploadHttpRequest(url + "/upload"));
                Assert.Equal("GET /get?x=1", api.httpRequest(url + "/get?x=1"));
                Assert.Equal("GET /auth?u=2", api.authenticateUser(url + "/auth?u=2"));
                Assert.Equal("GET /add?g=3", api.addgroup(url + "/add?g=3"));
                Assert.Equal("GET /update?g=4", api.updategroup(url + "/update?g=4"));
                Assert.Equal("GET /delete?g=5", api.deletegroup(url + "/delete?g=5"));
                Assert.Equal("GET /appi", appi.CreateHttpRequset1(url + "/appi"));
                // /empty answers 200 with no body, and these helpers must return an empty string
                // for it.
                Assert.Equal("", appi.CreateHttpRequset1(url + "/empty"));
                Assert.Equal("", api.httpRequest(url + "/empty"));
                Assert.Equal("", api.addgroup(url + "/empty"));
                Assert.Equal("POST /appi application/x-www-form-urlencoded c=3", appi.CreateHttpRequset(url + "/appi", "c=3"));
            }
            finally
            {
                listener.Stop();
            }
        }

        // Answers each request with its method, path, content type and body; /missing with 404
        // and /empty with nothing.
        private static void Echo(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext blocks until a request arrives. Once the listener is stopped it
                // throws, and the thread returns.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                // The body is read in full before answering. A GET has an empty body, so only its
                // method and path are echoed.
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string path = context.Request.RawUrl;
                // For example, a POST of a=1 to /form is echoed as "POST /form
                // application/x-www-form-urlencoded a=1".
                string text = path == "/missing" ? "no such path: " + path : path == "/empty" ? ""
                    : context.Request.HttpMethod + " " + path + (body == "" ? "" : " " + context.Request.ContentType + " " + body);
                context.Response.StatusCode = path == "/missing" ? 404 : 200;
                byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
                context.Response.OutputStream.Write(data, 0, data.Length);
                // Closing the response sends it, and without this the client would keep waiting.
                context.Response.Close();
            }
        }
    }
}
