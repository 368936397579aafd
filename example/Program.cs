/*
 * Reads the stored user name, password and sender name through DataInfo, normalises the mobile
 * number with Common.ValidMobile, then sends the message with Api.sendmessageWahtsapp. It prints
 * the part count before sending and the answer after, and exits with 2 for wrong usage, 1 for a
 * refused number and 0 otherwise.
 */
using System;
using FenveRen.App_code;

namespace FenveRen.Example
{
    // Sends one message through the gateway portal with the account stored in the database.
    // Usage: Example.exe MOBILE MESSAGE
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: Example.exe MOBILE MESSAGE");
                return 2;
            }
            DataInfo info = new DataInfo();
            string username = info.GetUserName();
            string password = info.GetPassword();
            string sender = info.loadSenderNameFromDB();

            string mobile = Common.ValidMobile(args[0]);
            // ValidMobile answers an empty string for a number it refuses, such as a five-digit
            // one in the tests, so nothing is sent.
            if (mobile == string.Empty)
            {
                Console.WriteLine("رقم الجوال غير صحيح: " + args[0] + " - لم يتم الارسال");
                return 1;
            }
            Console.WriteLine("عدد الرسائل: " + Common.MessageCount(args[1]));
            Console.WriteLine(new Api().sendmessageWahtsapp(username, password, sender, mobile, args[1]));
            return 0;
        }
    }
}
