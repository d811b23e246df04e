/*
 * Static helpers for a desktop downloader: fetching pages, pulling values out of them, and caching
 * per-URL media metadata in the temp folder. load_info is the hub: it scrapes a user id and hash
 * from a page, runs a bundled PHP script through phpread to get JSON, and writes an XML file named
 * after the MD5 of the URL. arataTitlu, arataFormate, arataFilename and genDownloadURL call
 * load_info only when that file is missing, then read fields back with an XmlTextReader.
 * genDownloadURL also calls phpread again and builds the stream URL. Other helpers cover OS
 * detection, random names, file name cleanup, URL-protocol registration, login and collection-link
 * extraction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Xml;
using System.Windows.Forms;

namespace TriluliluDownloader.App.UI
{
    /// <summary>
    /// Holds only static members; the one piece of shared state is the random field used by
    /// RandomString.
    /// </summary>
    class clase
    {
        /// <summary>
        /// Values returned by GetCurrentWindowsVersion; UnKnown covers any platform and version
        /// pair that no case matches, such as NT 6.3 or 10.0.
        /// </summary>
        internal enum WindowsVersions
        {
            UnKnown,
            Win95,
            Win98,
            WinMe,
            WinNT3or4,
            Win2000,
            WinXP,
            WinServer2003,
            WinVista,
            Win7,
            Win8,
            MacOSX,
            Unix,
            Xbox,
        };
        /// <summary>
        /// Maps the platform and major/minor numbers of Environment.OSVersion to an enum value. For
        /// example, Win32NT with version 6.1 enters the Major 6 branch and then matches Minor 1,
        /// giving Win7. Version 6.3 matches no inner case, so it falls through both breaks and ends
        /// as UnKnown.
        /// </summary>
        internal static WindowsVersions GetCurrentWindowsVersion()
        {
            OperatingSystem OS = System.Environment.OSVersion;
            switch (OS.Platform)
            {
                case PlatformID.Win32Windows:
                    // Systems in the 9x family are told apart by the minor number alone: 4.0, 4.10
                    // and 4.90.
                    switch (OS.Version.Minor)
                    {
                        case 0:
                            return WindowsVersions.Win95;
                        case 10:
                            return WindowsVersions.Win98;
                        case 90:
                            return WindowsVersions.WinMe;
                    }
                    break;
                case PlatformID.Win32NT:
                    switch (OS.Version.Major)
                    {
                        case 3:
                        case 4:
                            return WindowsVersions.WinNT3or4;
                        case 5:
                            switch (OS.Version.Minor)
                            {
                                case 0:
                                    return WindowsVersions.Win2000;
                                case 1:
                                    return WindowsVersions.WinXP;
                                case 2:
                                    return WindowsVersions.WinServer2003;
                            }
                            break;
                        case 6:
                            switch (OS.Version.Minor)
                            {
                                case 0:
                                    return WindowsVersions.WinVista;
                                case 1:
                                    return WindowsVersions.Win7;
                                case 2:
                                    return WindowsVersions.Win8;
                            }
                            break;
                    }
                    break;
                case PlatformID.Unix:
                    return WindowsVersions.Unix;
                case PlatformID.MacOSX:
                    return WindowsVersions.MacOSX;
                case PlatformID.Xbox:
                    return WindowsVersions.Xbox;
            }

            return WindowsVersions.UnKnown;
        }
        /// <summary>
        /// Returns the enum member's name as text, for example "WinXP" or "UnKnown".
        /// </summary>
        public static string getOsInfo()
        {
            return Convert.ToString(GetCurrentWindowsVersion());
        }
        /// <summary>
        /// The check is a case-sensitive substring test anywhere in the URL. Any URL containing
        /// "video" gets ".flv"; everything else, including a URL with only "Video", gets ".mp3".
        /// </summary>
        public static string getExtensieByURL(string url)
        {
            if (url.Contains("video"))
            {
                return ".flv";
            }
            else
            {
                return ".mp3";
            }
        }
        /// <summary>
        /// Shared by every RandomString call, so consecutive calls keep drawing from one sequence
        /// instead of reseeding. The tick count is cast to int, which keeps only its low 32 bits.
        /// </summary>
        private static Random random = new Random((int)DateTime.Now.Ticks);
        /// <summary>
        /// Builds size uppercase letters. 26 * NextDouble() lies in [0, 26), so adding 65 and
        /// flooring gives 65 to 90, which is 'A' to 'Z'. For example, a draw of 0.5 gives 78, which
        /// is 'N'. A size of 0 or less returns an empty string.
        /// </summary>
        public static string RandomString(int size)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < size; i++)
            {
                char ch = System.Convert.ToChar(System.Convert.ToInt32(System.Math.Floor(26 * random.NextDouble() + 65)));
                builder.Append(ch);
            }

            return builder.ToString();
        }
        /// <summary>
        /// Downloads the page at url, keeps only the collection links that ExtractLinks finds, and
        /// saves them one per line to a random .txt file in the temp folder. It then opens that
        /// file with the system's default handler and returns its path. An empty link list still
        /// writes and opens an empty file.
        /// </summary>
        public static string GenerareColectie(string url)
        {
            string filename = System.IO.Path.GetTempPath() + RandomString(10) + ".txt";
            string content = getContent(url);
            List<String> linkuri = ExtractLinks(content);
            // Joining with "\n" gives Unix line endings on every platform.
            File.WriteAllText(filename, string.Join("\n", linkuri.ToArray()));
            // pe Unix Process.Start(filename) nu ajunge la xdg-open: i-l dam direct
            if (GetCurrentWindowsVersion() == WindowsVersions.Unix)
                System.Diagnostics.Process.Start("xdg-open", filename);
            else
                System.Diagnostics.Process.Start(filename);
            return filename;
        }

        /// <summary>
        /// Strips every character the platform forbids in file names. The set is regex-escaped so
        /// it can sit inside a character class. For example, on Windows "a/b?c" becomes "abc". If
        /// nothing is left, a 14-letter random name is returned, so callers never get an empty
        /// name.
        /// </summary>
        public static string cleanfilename(string name)
        {
            string matcherString = System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
            string pattern = String.Format("[{0}]+", matcherString);
            name = System.Text.RegularExpressions.Regex.Replace(name, pattern, "");
            if (name != "")
            {
                return name;
            }
            else
            {
                return RandomString(14);
            }
        }
        /// <summary>
        /// Fetches a PHP template from the configured base URL and substitutes the page link and
        /// the path of the bundled AMF library into its placeholder tokens. It saves the result
        /// under a random temp name and runs the bundled php.exe on it without a window. Only the
        /// first line of standard output is returned, so the script's answer must fit on one line;
        /// load_info and genDownloadURL parse it as JSON. If the script prints nothing, ReadLine
        /// yields null.
        /// </summary>
        public static string phpread(string trilulilulink)
        {
            string id = RandomString(10);
            string exec = getContent(Settings.Default.baseurl+"/template.tpl");
            exec = exec.Replace("###FUCKHELL###", trilulilulink);
            // The backslash separators assume Windows paths.
            exec = exec.Replace("###PATH###", (Application.StartupPath + @"\php\amf\SabreAMF"));

            string filename = System.IO.Path.GetTempPath() + id;
            System.IO.File.WriteAllText(filename, exec);

            System.Diagnostics.Process process = new System.Diagnostics.Process();
            // Shell execute has to be off for standard output to be redirected.
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(Application.StartupPath + @"\php\php.exe");
            startInfo.Arguments = "-f \"" + filename + "\"";
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            process.StartInfo = startInfo;
            process.Start();

            System.IO.StreamReader objStreamReader = process.StandardOutput;
            string results = objStreamReader.ReadLine();
            process.WaitForExit();
            process.Close();
            System.IO.File.Delete(filename);
            return results;
        }

        /// <summary>
        /// Registers a custom URL scheme under HKEY_CLASSES_ROOT, so links using it launch this
        /// executable with the whole link as one quoted argument (%1). Values are written only when
        /// the key is absent; an existing registration is left unchanged.
        /// </summary>
        public static void RegisterUrlProtocol()
        {
            string urlProtocolKeyword = "TriluliluDownloader";
            Microsoft.Win32.RegistryKey appKeyURL = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(urlProtocolKeyword, true); //true=Read/Write
            if (appKeyURL == null) //DOES NOT Exist
            {
                appKeyURL = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(urlProtocolKeyword);
                appKeyURL.SetValue("", "URL: TriluliluDownloader Protocol");
                // An empty "URL Protocol" value is what marks the key as a URL scheme handler for
                // Windows.
                appKeyURL.SetValue("URL Protocol", "");
                appKeyURL.SetValue("DefaultIcon", "\"" + Application.ExecutablePath + ",1\"");
                // The outer key is kept in protocolKey so it can still be closed after appKeyURL
                // is reassigned to the command subkey.
                Microsoft.Win32.RegistryKey protocolKey = appKeyURL;
                appKeyURL = appKeyURL.CreateSubKey(@"shell\open\command");
                protocolKey.Close();
                appKeyURL.SetValue("", "\"" + Application.ExecutablePath + "\" \"%1\"");
            }
            // At this point appKeyURL is either the existing key or the command subkey, so one
            // Close covers both paths.
            if (appKeyURL != null) //Dispose KEY-VALUE
            { appKeyURL.Close(); }
        }
        /// <summary>
        /// Picks one of the five fixed strings, each with equal chance, using a Random created for
        /// this call.
        /// </summary>
        public static string randomfilename()
        {
            string[] remp = { "[-MediaGrab.example-]","MediaGrab.example","--MediaGrab.example--","mediagrab.example","(-mediagrab.example-)"};
            Random r=new Random();
            return remp[r.Next(0,remp.Length)];
        }
        /// <summary>
        /// Shows a modal box with the product name and version and returns the pressed button's
        /// name, which with only an OK button is "OK".
        /// </summary>
        public static string about()
        {
            String about = Application.ProductName + " v" + Application.ProductVersion + "\nProducer: MediaGrab.example - Visit our blog for more informations.\nAll Rights Reserved.";
            return MessageBox.Show(about, "Copyright (c) 2013 MediaGrab.example", MessageBoxButtons.OK, MessageBoxIcon.Information).ToString();
        }
        /// <summary>
        /// Builds the per-URL cache file only when it is missing, so an existing file is never
        /// refreshed here. The page is scanned for the first quoted userid and hash values, which
        /// form the link passed to phpread. Four fields of the returned JSON plus the two scraped
        /// values become children of an infos element. If a value is not on the page,
        /// GetStringInBetween yields "" and the link is built with an empty part.
        /// </summary>
        public static void load_info(string URL)
        {
            // The MD5 hex of the URL gives the same file for the same URL text, so differently
            // spelled URLs of one page get separate files.
            string filename = System.IO.Path.GetTempPath() + clase.hex_md5(URL) + ".xml";
            if (!System.IO.File.Exists(filename))
            {
                string response = clase.getContent(URL);
                string[] user = clase.GetStringInBetween("\"userid\":\"", "\"", response, false, false);
                string[] hash = clase.GetStringInBetween("\"hash\":\"", "\"", response, false, false);
                string jsonfull = phpread("http://www.trilulilu.ro/" + user[0] + "/" + hash[0]);

                // Parsing fails with an exception if phpread returned null or non-JSON; this
                // happens before the writer is created, so no cache file is left and a later call
                // tries again.
                JObject json = JObject.Parse(jsonfull);
                string titlu = (string)json["titlu"];
                string tip = (string)json["tip"];
                string server = (string)json["server"];
                string thumb = (string)json["thumb"];
                // Write down the XML declaration
                XmlTextWriter xmlWriter = new XmlTextWriter(filename, null);

                // Start Writing to the file
                xmlWriter.WriteStartDocument();

                xmlWriter.WriteComment("Copyright (c) MediaGrab.example by LorbeMex");


                // Root element; the reader methods look for its children by element name and
                // otherwise ignore the structure.
                xmlWriter.WriteStartElement("infos");

                // Inside title tag 
                xmlWriter.WriteStartElement("titlu");

                // save The Text on titlue tag
                xmlWriter.WriteString(titlu);

                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("tip");
                xmlWriter.WriteString(tip);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("server");
                xmlWriter.WriteString(server);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("thumb");
                xmlWriter.WriteString(thumb);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("userid");
                xmlWriter.WriteString(user[0]);
                xmlWriter.WriteEndElement();


                xmlWriter.WriteStartElement("hash");
                xmlWriter.WriteString(hash[0]);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                // Close the XML document
                xmlWriter.WriteEndDocument();
                xmlWriter.Close();
            }
        }
        /// <summary>
        /// Returns the text of the titlu element, creating the cache first if needed. The first
        /// Read consumes the XML declaration before the loop. Each later element named titlu
        /// overwrites the result, so the last one wins. The method returns "" when the element is
        /// missing or empty.
        /// </summary>
        public static string arataTitlu(string URL)
        {
            string filename = System.IO.Path.GetTempPath() + clase.hex_md5(URL) + ".xml";
            if (!System.IO.File.Exists(filename))
            {
                load_info(URL);
            }
            string titlu = "";
            // Load the XMLDocument from the specified file
            XmlTextReader reader = new XmlTextReader(filename);
            reader.Read();
            while (reader.Read())
            {


                if (reader.NodeType.Equals(XmlNodeType.Element))
                {
                    #region Get -> Titlu
                    if (reader.Name == "titlu")
                    {
                        titlu = reader.ReadString();

                    }
                    #endregion



                }
            }
            reader.Close();
            return titlu;

        }
        /// <summary>
        /// Returns "userid,hash" from the cache, for example "abc,123". user starts as null, and
        /// string concatenation treats null as empty, so the first append gives just the id. If
        /// there is no userid element the result starts with a comma; with neither element the
        /// method returns null.
        /// </summary>
        public static string arataFormate(string URL)
        {
            string filename = System.IO.Path.GetTempPath() + clase.hex_md5(URL) + ".xml";
            if (!System.IO.File.Exists(filename))
            {
                load_info(URL);
            }
            string user = null;
            // Load the XMLDocument from the specified file
            XmlTextReader reader = new XmlTextReader(filename);
            reader.Read();
            while (reader.Read())
            {


                if (reader.NodeType.Equals(XmlNodeType.Element))
                {
                    #region Get -> Pers
                    if (reader.Name == "userid")
                    {
                        user += reader.ReadString();
                    }
                    if (reader.Name == "hash")
                    {
                        user += "," + reader.ReadString();
                    }
                    #endregion

                }
            }
            reader.Close();
            return user;

        }
        /// <summary>
        /// Builds a file name as title, then ".", then type; for example, title "Song" and tip
        /// "flv" give "Song.flv". An empty tip keeps the default "mp3", and an empty title becomes
        /// a fixed prompt text. Any exception, including a failed download or bad JSON inside
        /// load_info, makes it return null.
        /// </summary>
        public static string arataFilename(string URL)
        {
            try
            {
                string tip = "mp3";
                string titlu = "";
                string filename = System.IO.Path.GetTempPath() + clase.hex_md5(URL) + ".xml";

                if (!System.IO.File.Exists(filename))
                {
                    load_info(URL);
                }
                // Load the XMLDocument from the specified file
                XmlTextReader reader = new XmlTextReader(filename);
                reader.Read();
                while (reader.Read())
                {


                    if (reader.NodeType.Equals(XmlNodeType.Element))
                    {
                        #region Get -> Tip
                        if (reader.Name == "tip")
                        {
                            string tipValue = reader.ReadString();
                            if (tipValue != "")
                            {
                                tip = tipValue;
                            }
                        }
                        #endregion
                        #region Get -> Titlu
                        if (reader.Name == "titlu")
                        {
                            titlu = reader.ReadString();
                        }
                        #endregion



                    }
                }
                reader.Close();
                if (titlu == "")
                {
                    titlu = "Type a Name of song";
                }
                return titlu + "." + tip;
            }
            catch {
                return null;
            }
        }
        /// <summary>
        /// Reads userid and hash from the cache, then calls phpread again, because exp, sig and
        /// format are not stored in the XML. The host is "fs" followed by the server value.
        /// Exceptions from loading or parsing reach the caller, since nothing here catches them.
        /// </summary>
        public static string genDownloadURL(string URL)
        {
            string user = "";
            string hash = "";
            string filename = System.IO.Path.GetTempPath() + clase.hex_md5(URL) + ".xml";
            if (!System.IO.File.Exists(filename))
            {
                load_info(URL);
            }
                // Load the XMLDocument from the specified file
                XmlTextReader reader = new XmlTextReader(filename);
                reader.Read();
                while (reader.Read())
                {


                    if (reader.NodeType.Equals(XmlNodeType.Element))
                    {
                        #region Get -> Pers
                        if (reader.Name == "userid")
                        {
                            user = reader.ReadString();
                        }
                        if (reader.Name == "hash")
                        {
                            hash = reader.ReadString();
                        }

                        #endregion
                    }
                }
                reader.Close();
            
           // Uses the same link shape as load_info, so the script gets the same input it got when
           // the cache was built.
           string jsonfull = phpread("http://www.trilulilu.ro/" + user + "/" + hash);

           JObject json = JObject.Parse(jsonfull);
           string tip = (string)json["tip"];
           string server = (string)json["server"];
           string exp = (string)json["exp"];
           string sig = (string)json["sig"];
           string format = (string)json["format"];

                string respURL;
                // The comparison is exact and case-sensitive. Only "flv" selects the video form,
                // with format and an empty start parameter; any other tip, including null, selects
                // the audio form carrying sig and exp.
                if (tip == "flv")
                {
                    respURL = "http://fs" + server + ".trilulilu.ro/stream.php?type=video&source=site&hash=" + hash + "&username=" + user + "&key=YOUR_STREAM_KEY&format=" + format + "&start=";
                }
                else
                {
                    respURL = "http://fs" + server + ".trilulilu.ro/stream.php?type=audio&source=site&hash=" + hash + "&username=" + user + "&key=&sig=" + sig + "&exp=" + exp;
                }
                return respURL;
        }

        /// <summary>
        /// Sends a GET and decodes the whole body as UTF-8, whatever charset the server declares.
        /// Network errors and error status codes surface as exceptions from GetResponse.
        /// </summary>
        public static string getContent(string URL)
        {
            //### Get Webpage
            //Creem un client care ne va prelua webpage-ul
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(URL);
            req.Method = "GET";
            WebResponse response = req.GetResponse();
            StreamReader stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            String content = stream.ReadToEnd();
            stream.Close();
            response.Close();
            return content;
        }
        /// <summary>
        /// Returns two strings: the text between the first strBegin and the next strEnd after it,
        /// and the text after that strEnd. For begin id=" with end " and source x id="42" y, the
        /// result is "42" and " y". If strBegin is absent the pair is "" and strSource. If strEnd
        /// is missing after it, both strings are "". If strEnd ends the source, the second string
        /// stays "". With includeBegin the start index moves back by strBegin.Length, so the later
        /// Substring starts at strBegin itself.
        /// </summary>
        public static string[] GetStringInBetween(string strBegin, string strEnd, string strSource, bool includeBegin, bool includeEnd)
        {
            string[] result = { "", "" };
            int iIndexOfBegin = strSource.IndexOf(strBegin);
            if (iIndexOfBegin != -1)
            {
                // include the Begin string if desired
                if (includeBegin)
                    iIndexOfBegin -= strBegin.Length;

                strSource = strSource.Substring(iIndexOfBegin
                    + strBegin.Length);

                int iEnd = strSource.IndexOf(strEnd);
                if (iEnd != -1)
                {
                    // include the End string if desired
                    if (includeEnd)
                        iEnd += strEnd.Length;

                    result[0] = strSource.Substring(0, iEnd);
                    // advance beyond this segment
                    if (iEnd + strEnd.Length < strSource.Length)
                        result[1] = strSource.Substring(iEnd + strEnd.Length);
                }
            }
            else
                // stay where we are
                result[1] = strSource;
            return result;
        }
        /// <summary>
        /// Returns the MD5 of the string's bytes as 32 lowercase hex digits. The bytes come from
        /// Encoding.Default, which ASCIIEncoding.Default resolves to, so non-ASCII input can hash
        /// differently under different system code pages. BitConverter gives dash-separated
        /// uppercase pairs such as "0A-1B", which become "0a1b".
        /// </summary>
        public static string hex_md5(string originalPassword)
        {
            Byte[] originalBytes;
            Byte[] encodedBytes;
            MD5 md5;

            //Instantiate MD5CryptoServiceProvider, get bytes for original password and compute hash (encoded password)

            md5 = new MD5CryptoServiceProvider();
            originalBytes = ASCIIEncoding.Default.GetBytes(originalPassword);
            encodedBytes = md5.ComputeHash(originalBytes);

            string hash = BitConverter.ToString(encodedBytes);
            return System.Text.RegularExpressions.Regex.Replace(hash, "-", "").ToLower();
        }
        /// <summary>
        /// Fetches the login page to read the one-time nonce from its hidden input; if that input
        /// is not found, an empty nonce is used. It then posts the form with the escaped username
        /// and seven MD5-based fields, plus the nonce itself in plain form. Each field mixes the
        /// password, username and nonce in its own order and nesting, and the exact operand order
        /// and literal " + " separators determine each digest. The response body is returned;
        /// cookies go into a container local to this call and are not kept afterwards.
        /// </summary>
        public static string logare_trilulilu(string utilizator, string parola)
        {
            string urlAddress = "http://www.trilulilu.ro/login";
            string nonce = "";
            string content = getContent(urlAddress);
            string[] getNonce = GetStringInBetween("<input id=\"login_nonce\" type=\"hidden\" value=\"", "\"", content, false, false);
            nonce = getNonce[0];
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(urlAddress);
            request.Method = "POST";
            string postData = "action=login&username=" + Uri.EscapeDataString(utilizator) + "&remember=1&PAS5WORD=" + hex_md5(parola + hex_md5(utilizator) + " + " + nonce + " + ") + "&PAS5W0RD=" + hex_md5(parola + " + " + hex_md5(utilizator + " + " + nonce)) +
"&PA55WORD=" + hex_md5(" + " + hex_md5(nonce + utilizator) + " + " + parola ) + "&" +
"PASSW0RD=" + hex_md5(hex_md5(parola) + " + " + nonce + " + " + utilizator)+ "&PA5SW0RD=" + hex_md5(hex_md5(" + " + utilizator + parola) + " + " + nonce)+ "&PA5SWORD=" + hex_md5( utilizator + " + " + hex_md5(nonce + " + " + parola))
+ "&PA55W0RD=" + hex_md5(nonce + hex_md5(" + " + parola + utilizator + " + " ))+ "&PASSWORD=" + nonce;
            // ContentLength is set from the encoded byte count before the request stream is
            // opened, which HttpWebRequest requires.
            byte[] byteArray = Encoding.UTF8.GetBytes(postData);
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = byteArray.Length;
            // Cream CookieContainer ca sa putem prelua Cookie-urile de la server
            CookieContainer cookieContainer = new CookieContainer();

            request.CookieContainer = cookieContainer;
            //Preluam flux-ul de POST al cererii, si ii dam datele
            Stream dataStream = request.GetRequestStream();
            dataStream.Write(byteArray, 0, byteArray.Length);
            dataStream.Close();
            //Obtinem serverul raspunsul
            WebResponse response = request.GetResponse();
            dataStream = response.GetResponseStream();
            // deschidem un flux de stream 
            StreamReader reader = new StreamReader(dataStream);
            string responseFromServer = reader.ReadToEnd();
            reader.Close();
            dataStream.Close();
            //inchidem raspunsul
            response.Close();



            return responseFromServer;
        }
        /// <summary>
        /// Collects collection links from a page's item_details anchors. The whole source is
        /// lowercased first, so matching ignores case and every returned link is lowercase. Each
        /// pass finds the next anchor and takes the href up to the closing quote. It keeps the link
        /// only if it starts with the collection prefix. Duplicates are kept.
        /// </summary>
        public static List<string> ExtractLinks(string rawCode)
        {
            List<string> linksFound = new List<string>();
            string pattern = "<a class=\"item_details\" href=\"";
            string pattern2 = "\"";
            rawCode = rawCode.ToLower();
            // cautam toate referintele din cod
            while (rawCode.IndexOf(pattern) != -1)
            {
                int p1 = rawCode.IndexOf(pattern) + pattern.Length;
                int p2 = rawCode.IndexOf(pattern2, p1);
                // fara ghilimele de inchidere nu mai e nicio referinta
                if (p2 == -1)
                    break;
                // daca am gasit o referinta valida
                if (p2 > p1)
                {
                    string link = rawCode.Substring(p1, p2 - p1);
                    if (link != string.Empty)
                    {
                        if (link.StartsWith("http://www.trilulilu.ro/colectie/"))
                        {
                            // o adaugam in lista
                            linksFound.Add(link);
                        }
                    }
                }
                // Cutting the source just after the quote moves the search forward. Without the
                // earlier break, a missing quote would make p2 equal -1, this Substring would
                // restart at the same text, and the loop would never end.
                rawCode = rawCode.Substring(p2 + pattern2.Length);
            }
            return linksFound;
        }
    }
}
