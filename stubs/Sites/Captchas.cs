// Part of the stand-in for megaupload.com (see Hosting.cs): the captcha the site asks before it
// serves a file's data. GET /captcha draws a fresh random code into a PNG image and names it by a
// key in the X-Captcha header; a data request carries that key in X-Captcha and the code read off
// the image in X-Captcha-Answer. Each key is good for one answer, right or wrong.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;

namespace Sites
{
    internal static class Captchas
    {
        public const string KeyHeader = "X-Captcha";
        public const string AnswerHeader = "X-Captcha-Answer";

        // No letters or digits that read alike (0/O, 1/I).
        private const string Alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private const int Length = 5;

        private static readonly Dictionary<string, string> Codes = new Dictionary<string, string>();

        public static void Serve(HttpListenerContext context)
        {
            string code = new string(Enumerable.Range(0, Length).Select(x => Alphabet[Next(Alphabet.Length)]).ToArray());
            string key = Guid.NewGuid().ToString("N");
            lock (Codes)
                Codes[key] = code;
            context.Response.AddHeader(KeyHeader, key);
            Program.Send(context, 200, "image/png", Draw(code));
        }

        /// <summary>
        /// Whether the request answers a captcha this site drew, case aside; the key is used up.
        /// </summary>
        public static bool IsAnswered(HttpListenerRequest request)
        {
            string key = request.Headers[KeyHeader] ?? string.Empty;
            string answer = request.Headers[AnswerHeader];
            string code;
            lock (Codes)
            {
                if (!Codes.TryGetValue(key, out code))
                    return false;
                Codes.Remove(key);
            }
            return answer != null && answer.Trim().Equals(code, StringComparison.OrdinalIgnoreCase);
        }

        private static byte[] Draw(string code)
        {
            using (var bitmap = new Bitmap(150, 50))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 22, FontStyle.Bold))
            using (var output = new MemoryStream())
            {
                graphics.Clear(Color.White);
                for (int i = 0; i < 6; i++)
                    graphics.DrawLine(Pens.LightGray, Next(150), Next(50), Next(150), Next(50));
                for (int i = 0; i < code.Length; i++)
                    graphics.DrawString(code[i].ToString(), font, Brushes.DarkBlue, 8 + i * 27, 4 + Next(10));
                bitmap.Save(output, ImageFormat.Png);
                return output.ToArray();
            }
        }

        private static int Next(int bound)
        {
            var bytes = new byte[4];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)bound);
        }
    }
}
