/*
 * Runs the flow behind the window's buttons (info, download, login and collection) and checks the
 * exact text or bytes returned for known songs, a video and a user page.
 */
using System.IO;
using System.Net;
using TriluliluDownloader.App.UI;
using Xunit;

// Ruleaza prin stubs/with-stubs: site-ul, serverul de template si php.exe sunt stand-in-uri
public class JobTests
{
    const string Cantec = "http://www.trilulilu.ro/ana/a1b2c3d4e5";
    const string Video = "http://www.trilulilu.ro/dan/f6e5d4c3b2";
    const string PaginaAna = "http://www.trilulilu.ro/ana";

    // load_info tine XML-ul in temp sub MD5-ul linkului: il stergem ca testul sa nu mearga pe o copie veche
    static string FaraCache(string link)
    {
        // Returning the link lets the first call of a test wrap it, while later calls in that test
        // reuse the XML the first one wrote.
        File.Delete(Path.GetTempPath() + clase.hex_md5(link) + ".xml");
        return link;
    }

    [Fact]
    public void InfoForASong()
    {
        Assert.Equal("Ana Song", clase.arataTitlu(FaraCache(Cantec)));
        Assert.Equal("ana,a1b2c3d4e5", clase.arataFormate(Cantec));
        Assert.Equal("Ana Song.mp3", clase.arataFilename(Cantec));
    }

    [Fact]
    public void InfoForAPageWithNoMedia()
    {
        // A page with no media item still yields a file name: the fixed placeholder with the .mp3
        // extension.
        Assert.Equal("Type a Name of song.mp3", clase.arataFilename(FaraCache(PaginaAna)));
    }

    [Theory]
    [InlineData(Cantec, "a1b2c3d4e5 Ana Song")]
    [InlineData(Video, "f6e5d4c3b2 Dan Video")]
    public void DownloadGetsTheItemsBytes(string link, string continut)
    {
        // GetTempFileName creates an empty file, which DownloadFile then overwrites.
        string fisier = Path.GetTempFileName();
        new WebClient().DownloadFile(clase.genDownloadURL(FaraCache(link)), fisier);
        // Only the first line is compared, so the payload may carry more after it.
        Assert.StartsWith(continut + "\n", File.ReadAllText(fisier));
    }

    [Fact]
    public void LoginChecksThePassword()
    {
        Assert.Equal("Logged in as ana.", clase.logare_trilulilu("ana", "ana-parola"));
        Assert.Equal("Wrong user name or password.", clase.logare_trilulilu("ana", "gresita"));
    }

    [Fact]
    public void CollectionListsTheUsersCollections()
    {
        // The result is a file path, with one collection URL per line in page order.
        string fisier = clase.GenerareColectie(PaginaAna);
        Assert.Equal(new[] { "http://www.trilulilu.ro/colectie/ana/vara-2012", "http://www.trilulilu.ro/colectie/ana/favorite" },
            File.ReadAllLines(fisier));
    }
}
