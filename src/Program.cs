/*
 * Registers the custom URL protocol on every launch, strips the protocol prefix from the first
 * argument and opens the main window with the remaining link.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TriluliluDownloader.App.UI
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            clase.RegisterUrlProtocol();
            // protocolul da linkul ca "TriluliluDownloader:<link>"
            string link = args.Length > 0 ? Regex.Replace(args[0], "^TriluliluDownloader:", "", RegexOptions.IgnoreCase) : "";
            Application.EnableVisualStyles();
            Application.Run(new MainForm(link));
        }
    }
}
