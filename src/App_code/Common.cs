/*
 * Static helpers for SMS sending: detecting Arabic text, normalizing Saudi mobile numbers to the
 * 966 form, and counting how many parts a text needs. MessageCount uses unicode to choose between
 * the Arabic and the Latin part sizes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Windows.Forms;
namespace FenveRen.App_code
{
    public class Common
    {
        internal static bool unicode(string text)
        {
            // Matches any character in the Arabic, Arabic Supplement or Arabic presentation-form
            // blocks.
            Regex arabicRegex = new Regex(@"[\u0600-\u06FF]|[\u0750-\u077F]|[\uFB50-\uFC3F]|[\uFE70-\uFEFC]");
            return arabicRegex.IsMatch(text);
        }
        /// <summary>
        /// Rewrites local forms to start with 966: '0512345678' becomes '966512345678', '00966' and
        /// '+966' prefixes lose their leading symbols, and a bare '5...' gains 966. A result of
        /// length 12 or 13 is returned; anything else yields an empty string.
        /// </summary>
        public static string ValidMobile(string final_numb)
        {
            string num = "";
            if (final_numb.StartsWith("05"))
            {
                num = final_numb.Remove(0, 1);
                final_numb = "966" + num;
            }   
            else if (final_numb.StartsWith("00966"))
            { 
                num = final_numb.Remove(0,2); 
                final_numb = num;
            }
            else if (final_numb.StartsWith("+966"))
            { 
                num = final_numb.Remove(0, 1); 
                final_numb = num;
            }
            else if(final_numb.StartsWith("5")) final_numb = "966" + final_numb ;            

            if (final_numb.StartsWith("9665") && final_numb.Length == 12) return final_numb;                                                   
            else if (final_numb.Length > 11 && final_numb.Length <= 13) return final_numb;            
            else return "";
        }
        public static int MessageCount(string message)
        {
            string[] strLines = message.Split('\n');
            int ntLineBreaks = strLines.Length - 1;
            // Each line break counts twice, once in Length and once more here.
            int ntMsgCount = message.Length + ntLineBreaks;            
            bool isUnicode = false;
            if (unicode(message))
            {
                isUnicode = true;
            }
            else
            {
                isUnicode = false;
            }

            if (isUnicode)
            {
                // Arabic text fits 70 in one part, else ceil(n/67); e.g. 200: 200+66=266,
                // 266-(266%67=65)=201, 201/67=3.
                if (ntMsgCount <= 70) ntMsgCount = 1;                    
                else
                {
                    ntMsgCount += 66;
                    ntMsgCount -= (ntMsgCount % 67);
                    ntMsgCount = ntMsgCount / 67;
                }
            }
            else
            {
                // Non-Arabic text fits 160 in one part, else ceil(n/146), using the same
                // round-up-then-divide steps.
                if (ntMsgCount <= 160) ntMsgCount = 1;                    
                else
                {
                    ntMsgCount += 145;
                    ntMsgCount -= (ntMsgCount % 146);
                    ntMsgCount = ntMsgCount / 146;
                }
            }
            return ntMsgCount;
        }
    }
}
