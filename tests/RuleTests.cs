/*
 * Checks single helpers of clase on fixed inputs: file name cleaning, text extraction, MD5,
 * collection link extraction, extension choice and registration of the URL protocol in the
 * registry.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using TriluliluDownloader.App.UI;
using Xunit;

public class RuleTests
{
    [Fact]
    public void CleanfilenameDropsRefusedCharacters()
    {
        // A name made only of refused characters, here slashes and a NUL, is replaced by 14
        // uppercase letters, while a name with none of them passes through unchanged.
        string nume = clase.cleanfilename("/\0/");
        Assert.Equal(14, nume.Length);
        Assert.True(nume.All(c => c >= 'A' && c <= 'Z'));
        Assert.Equal("Ana Song.mp3", clase.cleanfilename("Ana Song.mp3"));
    }

    [Fact]
    public void GetStringInBetweenFindsTheText()
    {
        // The first array element holds the text between the two markers, and a missing start
        // marker gives an empty string rather than an exception.
        Assert.Equal("ana", clase.GetStringInBetween("\"userid\":\"", "\"", "{\"userid\":\"ana\",\"x\":1}", false, false)[0]);
        Assert.Equal("", clase.GetStringInBetween("\"userid\":\"", "\"", "<html></html>", false, false)[0]);
    }

    [Fact]
    public void HexMd5()
    {
        // The hash comes as 32 lowercase hex digits, the same form the cache file name is built
        // from.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", clase.hex_md5("abc"));
    }

    [Fact]
    public void ExtractLinksKeepsOnlyCollections()
    {
        string pagina = "<a href=\"http://www.trilulilu.ro/\">Home</a>"
            + "<a class=\"item_details\" href=\"http://www.trilulilu.ro/colectie/Ana/Vara\">Vara</a>"
            + "<a class=\"item_details\" href=\"http://www.trilulilu.ro/ana/a1b2c3d4e5\">Song</a>"
            + "<a href=\"http://www.trilulilu.ro/login\">Login</a><div class=\"footer\"></div>";
        // Only item_details anchors whose href points into /colectie/ survive, and they come back
        // lowercased, so Ana/Vara becomes ana/vara; the home, song and login links are dropped.
        Assert.Equal(new[] { "http://www.trilulilu.ro/colectie/ana/vara" }, clase.ExtractLinks(pagina));
        // pagini fara colectii, fara link simplu sau taiate inainte de ghilimele
        Assert.Empty(clase.ExtractLinks("<a href=\"/\">Home</a>"));
        Assert.Equal(new[] { "http://www.trilulilu.ro/colectie/ana/vara" },
            clase.ExtractLinks("<a class=\"item_details\" href=\"http://www.trilulilu.ro/colectie/ana/vara\">Vara</a>"));
        // An href cut off before its closing quote must still return within 5 seconds, so the scan
        // cannot loop forever on it.
        Assert.True(Task.Run(() => clase.ExtractLinks("<a class=\"item_details\" href=\"http://www.trilulilu.ro/colectie/ana")).Wait(5000));
    }

    [Fact]
    public void GetExtensieByURL()
    {
        // A path containing /video/ maps to .flv, a plain item path to .mp3.
        Assert.Equal(".flv", clase.getExtensieByURL("http://www.trilulilu.ro/video/dan/f6e5d4c3b2"));
        Assert.Equal(".mp3", clase.getExtensieByURL("http://www.trilulilu.ro/ana/a1b2c3d4e5"));
    }

    [Fact]
    public void RegisterUrlProtocolNamesTheRunningExe()
    {
        // Removing the key first, without throwing when it is absent, makes the assertion check a
        // fresh registration.
        Registry.ClassesRoot.DeleteSubKeyTree("TriluliluDownloader", false);
        clase.RegisterUrlProtocol();
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"TriluliluDownloader\shell\open\command"))
        {
            // The command is the quoted executable path followed by the quoted %1 argument.
            Assert.Equal("\"" + Application.ExecutablePath + "\" \"%1\"", key.GetValue(""));
        }
    }
}
