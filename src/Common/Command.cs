using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using MireTec.DAL;
using MireTec.Extention;
using MireTec.Models;

namespace MireTec.Common
{
    /// <summary>
    /// Helpers shared by the controllers: paging, text, the password cipher, mail and files.
    /// </summary>
    public static class Command
    {
        // Pages needed for count rows at pageSize a page: 41 rows at 20 give 3.
        public static int PageTotal(int count, int pageSize)
        {
            return (count + pageSize - 1) / pageSize;
        }

        // Length of the word at index once text is split on the pattern: the "length" filter of
        // the domain lists reads the name before its first dot ("abc.com.vn" gives 3).
        public static int CountWords(string text, string pattern, int index)
        {
            var words = Regex.Split(text ?? "", pattern);
            return index < words.Length ? words[index].Length : 0;
        }

        // Symmetric and deterministic (the same text gives the same cipher), since login compares
        // the stored cipher; the key is the EncryptionKey setting.
        public static string EncryptString(string text)
        {
            using (var aes = CreateCipher())
            using (var encryptor = aes.CreateEncryptor())
            {
                var data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DecryptString(string cipher)
        {
            using (var aes = CreateCipher())
            using (var decryptor = aes.CreateDecryptor())
            {
                var data = Convert.FromBase64String(cipher ?? "");
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes CreateCipher()
        {
            var key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["EncryptionKey"] ?? "");
            var aes = Aes.Create();
            using (var sha = SHA256.Create()) aes.Key = sha.ComputeHash(key);
            using (var md5 = MD5.Create()) aes.IV = md5.ComputeHash(key);
            return aes;
        }

        // A new password of 8 letters and digits.
        public static string RandomCharecter()
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            var bytes = new byte[8];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return new string(bytes.Select(b => chars[b % chars.Length]).ToArray());
        }

        // Scheme, host, port and application path of the current request, without a final '/'.
        public static string GetSiteRoot()
        {
            var request = HttpContext.Current.Request;
            var root = request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath;
            return root.TrimEnd('/');
        }

        // Host is the Server setting, "host" or "host:port" (port 25 when absent).
        public static void SendEmail(EmailModel email)
        {
            var host = email.Host.Split(':');
            using (var message = new MailMessage(email.EmailFrom, email.EmailTo, email.EmailSubject, email.EmailBody))
            using (var client = new SmtpClient(host[0], host.Length > 1 ? int.Parse(host[1]) : 25))
            {
                message.IsBodyHtml = true;
                message.BodyEncoding = Encoding.UTF8;
                message.SubjectEncoding = Encoding.UTF8;
                client.Credentials = new NetworkCredential(email.EmailFrom, email.PasswordEmailFrom);
                client.Send(message);
            }
        }

        // Lower-case text without Vietnamese accents, so that a search ignores them.
        public static string toFriendlyForsearch(string text)
        {
            return Strings.toFriendly1(text ?? "");
        }

        // A new file name for an upload: its slug and the time, with its own extension.
        public static string GetNameImage(HttpPostedFileBase file)
        {
            var name = Path.GetFileNameWithoutExtension(file.FileName).toFriendly(50);
            return string.Format("{0}-{1:yyyyMMddHHmmssfff}{2}", name, DateTime.Now, Path.GetExtension(file.FileName).ToLower());
        }

        // Saves the upload as path/name, then path/thumb/name and path/medium/name. Each copy
        // takes the size of the module's ImageConfig row of that key (large for the file itself);
        // a copy without a row keeps the upload's size.
        public static void SaveImage(string path, string name, HttpPostedFileBase file, string module)
        {
            List<ImageConfig> sizes;
            using (var unitOfWork = new UnitOfWork()) sizes = unitOfWork.ImageConfigRepository.GetImageConfigs().Where(c => c.Module == module).ToList();
            using (var image = Image.FromStream(file.InputStream))
            {
                foreach (var copy in new[] { new[] { "", "large" }, new[] { "thumb", "thumb" }, new[] { "medium", "medium" } })
                {
                    var folder = Path.Combine(path, copy[0]);
                    CreateFolder(folder);
                    var size = sizes.FirstOrDefault(c => c.Key == copy[1]);
                    var width = size != null && size.Width > 0 ? size.Width.Value : image.Width;
                    var height = size != null && size.Height > 0 ? size.Height.Value : image.Height;
                    using (var resized = new Bitmap(image, width, height))
                    {
                        resized.Save(Path.Combine(folder, name), image.RawFormat);
                    }
                }
            }
        }

        public static void DeleteImage(string path, string name)
        {
            if (string.IsNullOrEmpty(name)) return;
            DeleteFile(Path.Combine(path, name));
            DeleteFile(Path.Combine(path, "thumb", name));
            DeleteFile(Path.Combine(path, "medium", name));
        }

        public static void DeleteFile(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }

        public static void SaveFile(string path, string name, HttpPostedFileBase file)
        {
            CreateFolder(path);
            file.SaveAs(Path.Combine(path, name));
        }

        public static void CreateFolder(string path)
        {
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        }
    }
}
