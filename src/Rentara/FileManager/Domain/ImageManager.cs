/*
 * Reads image metadata in two ways: GDI+ property items, decoded by their tag type into a
 * dictionary keyed by tag name, and WPF BitmapMetadata fields, read into a string dictionary. It
 * also reads pixel dimensions and copies them onto an NBFileItem. Metadata is written by building
 * a semicolon-separated key=value string and running NBMetaWriter.exe, which writes a temp file
 * that is then copied over the original. Overloads that take an item try FullName first and fall
 * back to StorageFileName. Overloads that take a path open the image inside a using, so the file
 * is released once reading ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace Rentara.FileManager.Domain
{
    /// <summary>
    /// ImageManager handles reading and writing of metatags in images. 
    /// Method mainly uses Metadata of the image.
    /// </summary>
    public class ImageManager
    {
        /// <summary>
        /// Gets a dictionary containing meta data.
        /// </summary>
        /// <remarks>The keyname is determined by the AtrributeType set when coding the data - tjis cannot be changed.</remarks>
        public static Dictionary<string, object> GetMetaData(NBFileItem item)
        {
            // FullName is tried first and StorageFileName second. If neither file exists, null is
            // returned rather than an empty dictionary.
            string imageFile = item.FullName;
            if (!File.Exists(imageFile))
                imageFile = item.StorageFileName;
            if (File.Exists(imageFile))
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(imageFile))
                {
                    // Returning inside the using disposes the image only after the dictionary is
                    // built.
                    return GetMetaData(image);
                }
            }
            else
                return null;
        }

        public static Dictionary<string, object> GetMetaData(System.Drawing.Image image)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            foreach (int id in image.PropertyIdList)
            {
                // An exception while reading or decoding one property drops only that property,
                // and the loop goes on to the next id.
                try // Some ID's will be read/saved through .NET others not. So throw away all not .NET values
                {
                    PropertyItem prop = image.GetPropertyItem(id);
                    // We dont want to save the Pading                     
                    if ((prop.Id == 700) || (prop.Id == 20507))
                        continue;

                    string keyName;
                    // An enum value with no named member converts to its digits, so the check
                    // below skips ids unknown to ImagePropertyIDTags. For example, an unknown id
                    // 1234 gives "1234".
                    keyName = ((ImageDefinitions.ImagePropertyIDTags)prop.Id).ToString();
                    if (keyName == prop.Id.ToString()) continue;


                    // We need to strip off the tags so we can see which type of value the prop returns
                    object propertyValue = prop.Type;

                    switch ((ImageDefinitions.PropertyTagType)prop.Type)
                    {

                        case ImageDefinitions.PropertyTagType.Int16:
                            // Only the first value is read, so a tag that holds several values
                            // keeps just its first.
                            propertyValue = BitConverter.ToInt16(prop.Value, 0);
                            break;
                        case ImageDefinitions.PropertyTagType.Int32:
                        case ImageDefinitions.PropertyTagType.SLONG:
                            propertyValue = BitConverter.ToInt32(prop.Value, 0);
                            break;
                        case ImageDefinitions.PropertyTagType.Rational:
                        case ImageDefinitions.PropertyTagType.SRational:
                            // A rational is stored as a 4-byte numerator followed by a 4-byte
                            // denominator. The bytes for 72 and 1 give "72", and 1 and 3 give
                            // "0.333…", formatted in the current culture.
                            bool signed = (ImageDefinitions.PropertyTagType)prop.Type == ImageDefinitions.PropertyTagType.SRational;
                            double numerator = signed ? (double)BitConverter.ToInt32(prop.Value, 0) : BitConverter.ToUInt32(prop.Value, 0);
                            double denominator = signed ? (double)BitConverter.ToInt32(prop.Value, 4) : BitConverter.ToUInt32(prop.Value, 4);
                            // A zero denominator gives "0" instead of dividing.
                            if (denominator != 0)
                                propertyValue = ((double)numerator / (double)denominator).ToString();
                            else
                                propertyValue = "0";
                            if (propertyValue.ToString() == "NaN")
                                propertyValue = "0";
                            break;
                        case ImageDefinitions.PropertyTagType.Undefined:
                            propertyValue = "Undefined Data";
                            // continue skips the add, so Undefined tags never reach the
                            // dictionary.
                            continue;
                        case ImageDefinitions.PropertyTagType.ASCII:
                            System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                            // Len - 1 drops the trailing null terminator. A zero length throws, so
                            // the tag is skipped by the catch.
                            propertyValue = enc.GetString(prop.Value, 0, prop.Len - 1);
                            break;
                        case ImageDefinitions.PropertyTagType.Byte:
                            System.Text.UnicodeEncoding uenc = new System.Text.UnicodeEncoding();
                            // Byte-typed tags are decoded as UTF-16, and the last two bytes (a
                            // UTF-16 terminator) are dropped.
                            propertyValue = uenc.GetString(prop.Value, 0, prop.Len - 2);
                            break;
                        default:
                            break;
                    }
                    // If two ids map to the same key, the first value read is kept.
                    if (!data.ContainsKey(keyName)) data.Add(keyName, propertyValue);
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }


            }
            return data;
        }

        /// <summary>
        /// Stores dimensions of image file in Width and Height.
        /// </summary>
        public static ImageDefinitions GetImageWidthHeight(string filename)
        {
            // Returns null when the file does not exist.
            ImageDefinitions metaData = null;
            if (File.Exists(filename))
            {
                using (System.Drawing.Image img = global::System.Drawing.Image.FromFile(filename))
                {
                    metaData = GetImageWidthHeight(img);
                }
            }
            return metaData;
        }

        public static ImageDefinitions GetImageWidthHeight(System.Drawing.Image img)
        {
            ImageDefinitions metaData = new ImageDefinitions();
            metaData.Width = img.Width;
            metaData.Height = img.Height;
            return metaData;
        }
        /// <summary>
        /// Stores dimensions of image file in Width and Height.
        /// </summary>
        public static void SetImageWidthHeight(NBFileItem item)
        {
            // Non-images are left untouched. If neither path exists, Width and Height keep their
            // old values.
            if (!item.IsImage) return;
            string imageFile = item.FullName;
            if (!File.Exists(imageFile))
                imageFile = item.StorageFileName;
            if (File.Exists(imageFile))
            {
                ImageDefinitions metaData = ImageManager.GetImageWidthHeight(imageFile);
                if (metaData != null)
                {
                    item.Width = metaData.Width;
                    item.Height = metaData.Height;

                }
            }
        }

        public static Dictionary<string, string> GetMSMetaData(string imgFile)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Any failure, such as a missing WPF or an unreadable file, is swallowed. Since
            // ReadMSMetaData adds entries one at a time, the dictionary may come back partly
            // filled.
            try
            {
                ReadMSMetaData(imgFile, dic);
            }
            catch
            {
            }

            return dic;
        }

        /// <summary>
        /// Reads the metadata through WPF (PresentationCore); where WPF is missing (Mono) the call fails and nothing is read.
        /// </summary>
        private static void ReadMSMetaData(string imgFile, Dictionary<string, string> dic)
        {
            // Uri needs an absolute path; a relative one throws, and the caller's catch handles
            // it.
            System.Windows.Media.Imaging.BitmapSource frame = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(imgFile));
            System.Windows.Media.Imaging.BitmapMetadata metadata = (System.Windows.Media.Imaging.BitmapMetadata)frame.Metadata;
            if (metadata != null)
            {
                object temp = metadata.GetQuery("/Text/Description");
                dic.Add("ApplicationName", metadata.ApplicationName);
                dic.Add("CameraManufacturer", metadata.CameraManufacturer);
                dic.Add("CameraModel", metadata.CameraModel);
                dic.Add("Comment", metadata.Comment);
                dic.Add("Copyright", metadata.Copyright);
                // Values may be null; the dictionary stores them as they are.
                dic.Add("DateTaken", metadata.DateTaken);
                dic.Add("Format", metadata.Format);
                if (metadata.Keywords != null)
                {
                    // Keywords are joined with leading commas and the first one is cut off.
                    // ["a","b"] gives ",a,b" and then "a,b". An empty collection gives "," and
                    // then "".
                    string keys = "";
                    foreach (string k in metadata.Keywords)
                        keys += "," + k;
                    if (string.IsNullOrEmpty(keys)) keys = ",";
                    dic.Add("Keywords", keys.Substring(1));
                }

                dic.Add("Location", metadata.Location);
                dic.Add("Rating", metadata.Rating.ToString());
                dic.Add("Subject", metadata.Subject);
                dic.Add("Title", metadata.Title);                    
            }
        }

        /// <summary>
        /// Saves the metatags, to an image.
        /// </summary>
        /// <remarks>
        /// First a string is created in the form Key1=value1;Key2=value2. 
        /// String is submitted to application NBMetaWriter, which
        ///  will write the tags to a temporary image that then replaces the original.
        /// NOTE: This requires the executable to exist in the bin folder.
        /// </remarks>
        public static string SaveMSMetaData(Dictionary<string, string> dic, string imgFile)
        {
            string fEditCmd = "";
            // Each comma-separated part of a value becomes its own pair with the same key.
            // {"Keywords":"a,b"} gives ";Keywords=a;Keywords=b". Semicolons and equals signs
            // inside values are backslash-escaped.
            foreach (string key in dic.Keys)
            {
                string val = dic[key];
                string[] vals = val.Split(',');

                foreach (string v in vals)
                {
                    string tmpv = v.Replace(";", "\\;").Replace("=", "\\=");
                    fEditCmd += string.Format(";{0}={1}", key, tmpv);
                }
            }
            // An empty dictionary gives ";", so the Substring(1) below yields an empty string
            // instead of throwing.
            if (string.IsNullOrEmpty(fEditCmd)) fEditCmd = ";";
            
            // Needs a live HttpContext with a session, because the session id picks the temp
            // folder.
            HttpContext current = HttpContext.Current;
            FileInfo fi = new FileInfo(imgFile);
            string savedWithMetadataTags = fi.FullName;
            string EXE = current.Server.MapPath("~/bin/NBMetaWriter.exe");
            // Gives a unique tick-named .tmp path under the session's working folder, creating the
            // folder if needed.
            string tempFileName = NBFileManager.CurrentManager.GetTempFileName(current.Session.SessionID);
            // The arguments are the source image, the temp output and the edit string, each quoted
            // as one argument.
            string EXEArgs = string.Format("{0} {1} {2}", QuoteArgument(imgFile), QuoteArgument(tempFileName), QuoteArgument(fEditCmd.Substring(1)));
            ProcessStartInfo sis = new ProcessStartInfo(EXE, EXEArgs);
            // Shell execute must be off for standard output to be redirected.
            sis.UseShellExecute = false;
            sis.RedirectStandardOutput = true;
            sis.CreateNoWindow = true;
            sis.ErrorDialog = false;
            
            // Running pending finalizers lets undisposed images release their handles on the file
            // before the tool reads it and the copy overwrites it.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            string res;
            using (Process p = System.Diagnostics.Process.Start(sis))
            {
                // Output is read to the end before WaitForExit, so a full output buffer cannot
                // block the child process.
                res = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            FileInfo tempImage = new FileInfo(tempFileName);
            // The original is replaced only if the tool produced the temp file. The tool's output
            // is returned either way, and the temp file is left in place.
            if (tempImage.Exists)
            {
                tempImage.CopyTo(savedWithMetadataTags, true);
            }
            

            return res;
        }

        /// <summary>
        /// Quotes a value as a single command line argument, escaping quotes and the backslashes before them.
        /// </summary>
        private static string QuoteArgument(string arg)
        {
            // Backslashes before a quote are doubled and the quote is escaped. Trailing
            // backslashes are also doubled so they do not escape the closing quote. For example,
            // a"b becomes "a\"b", C:\dir\ becomes "C:\dir\\", and null becomes "".
            string escaped = Regex.Replace(arg ?? "", @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

    }
}
