/*
 * Builds a fixed-layout window where each row pairs a caption with a box or label, and each button
 * reads the boxes, passes them to a static method of clase and writes the returned text back into
 * a control. Info fills the title, formats and file name from the link, and Download then saves to
 * whatever name is in the box. No state is kept between clicks except what sits in the controls.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace TriluliluDownloader.App.UI
{
    // Fereastra principala: citeste casutele, cheama clase si arata ce primeste inapoi
    class MainForm : Form
    {
        TextBox txtLink = new TextBox();
        TextBox txtFilename = new TextBox();
        TextBox txtUser = new TextBox();
        TextBox txtParola = new TextBox();
        Label lblTitlu = new Label();
        Label lblFormate = new Label();
        Label lblStatus = new Label();

        /// <summary>
        /// link comes from the command line and may be empty; it only seeds the Link box.
        /// </summary>
        public MainForm(string link)
        {
            Text = "Trilulilu Downloader";
            ClientSize = new Size(540, 250);
            txtLink.Text = link;
            txtParola.PasswordChar = '*';

            #region Randuri
            Rand("Link:", txtLink, 10);
            Rand("Title:", lblTitlu, 40);
            Rand("Formats:", lblFormate, 65);
            Rand("File name:", txtFilename, 90);
            Rand("User:", txtUser, 120);
            Rand("Password:", txtParola, 150);
            lblStatus.SetBounds(10, 215, 520, 30);
            Controls.Add(lblStatus);
            #endregion

            #region Butoane
            // Buttons sit in column 440, right of the 340-wide boxes that end at 430, and share
            // the y of the row they act on: Info with Link at 10, Download with File name at 90,
            // Login with Password at 150.
            Buton("Info", 440, 10, delegate
            {
                lblTitlu.Text = clase.arataTitlu(txtLink.Text);
                lblFormate.Text = clase.arataFormate(txtLink.Text);
                // The name is passed through cleanfilename before it can be used as a file path.
                txtFilename.Text = clase.cleanfilename(clase.arataFilename(txtLink.Text));
            });
            Buton("Download", 440, 90, delegate
            {
                // A relative file name lands in the current directory, and GetFullPath resolves it
                // the same way, so the status shows where the file actually went.
                new WebClient().DownloadFile(clase.genDownloadURL(txtLink.Text), txtFilename.Text);
                lblStatus.Text = "Saved: " + Path.GetFullPath(txtFilename.Text);
            });
            Buton("Login", 440, 150, delegate
            {
                lblStatus.Text = clase.logare_trilulilu(txtUser.Text, txtParola.Text);
            });
            Buton("Collection", 90, 180, delegate
            {
                lblStatus.Text = "Collection: " + clase.GenerareColectie(txtLink.Text);
            });
            Buton("About", 180, 180, delegate { clase.about(); });
            #endregion
        }

        void Rand(string eticheta, Control control, int y)
        {
            Label label = new Label();
            label.Text = eticheta;
            // The caption is pushed down 3 pixels so its text lines up with the 20-high control
            // beside it; for y = 90 the caption sits at 93 while the box spans 90 to 110.
            label.SetBounds(10, y + 3, 80, 20);
            control.SetBounds(90, y, 340, 20);
            Controls.Add(label);
            Controls.Add(control);
        }

        void Buton(string text, int x, int y, EventHandler click)
        {
            Button buton = new Button();
            buton.Text = text;
            buton.SetBounds(x, y, 85, 25);
            buton.Click += click;
            Controls.Add(buton);
        }
    }
}
