using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using SyraRia.Controls.Hand;
using TrueAPIAdapter;

namespace SyraRia.Data
{
    public enum ShortcutKind
    {
        Action,
        Application,
        Folder,
        VeriSignVIP,
        Finance,
        Games,
        NewsMedia,
        Personal,
        ServiceProvider,
        Shopping,
        Social
    }

    /// <summary>
    /// A shortcut's website accounts (webcards) and log on options, kept by the service with the
    /// shortcut; each change is written to it at once. The accounts are read by id here
    /// (Username(id), Password(id)); ShortcutItem adds the default account's Username and Password
    /// properties, which hide these methods only where they are not called.
    /// </summary>
    public class ShortcutIdentity
    {
        internal TA_Shortcut Data = new TA_Shortcut();

        protected void Save()
        {
            TrueAPIService.SetShortcut(Data);
        }

        private TA_Webcard Webcard(int cardId)
        {
            return Data.Webcards.FirstOrDefault(w => w.ID == cardId);
        }

        [XmlIgnore]
        public List<int> CardIDs { get { return Data.Webcards.Select(w => w.ID).ToList(); } }

        /// <summary>The default account's id, -1 when there is none.</summary>
        public int DefaultCardRefNum { get { return Data.DefaultWebcard; } }

        public bool HasIdentityCard { get { return Data.Webcards.Count > 0; } }

        public bool HasMultipleCards()
        {
            return Data.Webcards.Count > 1;
        }

        public string Username(int cardId)
        {
            TA_Webcard card = Webcard(cardId);
            return card == null ? string.Empty : card.Username;
        }

        public string Password(int cardId)
        {
            TA_Webcard card = Webcard(cardId);
            return card == null ? string.Empty : card.Password;
        }

        public string DefaultUsername { get { return Username(Data.DefaultWebcard); } }

        public string RealDefaultPassword { get { return Password(Data.DefaultWebcard); } }

        /// <summary>The default password masked, for display.</summary>
        public string DefaultPassword { get { return RealDefaultPassword.Length == 0 ? string.Empty : "********"; } }

        /// <summary>
        /// Writes the default account, made first when there is none; a null password keeps the
        /// stored one.
        /// </summary>
        public void CreateOrUpdateIdentity(string username, string password)
        {
            TA_Webcard card = Webcard(Data.DefaultWebcard);
            if (card == null)
            {
                card = new TA_Webcard { ID = TrueAPIService.NewWebcardID(), Password = string.Empty };
                Data.Webcards.Add(card);
                Data.DefaultWebcard = card.ID;
            }
            card.Username = username;
            if (password != null)
                card.Password = password;
            Save();
        }

        public void UpdatePassword(int cardId, string password)
        {
            TA_Webcard card = Webcard(cardId);
            if (card != null)
                card.Password = password;
            Save();
        }

        public void ChangeDefaultCard(int cardId)
        {
            Data.DefaultWebcard = cardId;
            Save();
        }

        /// <summary>Deleting the default account makes the first one left the default.</summary>
        public void DeleteCard(int cardId)
        {
            Data.Webcards.RemoveAll(w => w.ID == cardId);
            if (Data.DefaultWebcard == cardId)
                Data.DefaultWebcard = Data.Webcards.Count > 0 ? Data.Webcards[0].ID : -1;
            Save();
        }

        public void DeleteIdentity()
        {
            Data.Webcards.Clear();
            Data.DefaultWebcard = -1;
            Save();
        }

        public bool IsAuthenticationSuppressed() { return Data.AuthenticationSuppressed; }

        public void SetAuthenticationSuppressed(bool suppressed) { Data.AuthenticationSuppressed = suppressed; Save(); }

        public bool IsVIPSuppressed() { return Data.VIPSuppressed; }

        public void SetVIPSuppressed(bool suppressed) { Data.VIPSuppressed = suppressed; Save(); }

        public bool IsAuthenticationBypassed() { return Data.AuthenticationBypassed; }

        public void SetAuthenticationBypassed(bool bypassed) { Data.AuthenticationBypassed = bypassed; Save(); }

        public void SetAuthenticationDisplay(BioLayerAdapter.AuthenticationDisplayType display) { Data.AuthenticationDisplay = (int)display; Save(); }
    }

    /// <summary>
    /// A quick-launch shortcut (website, program, folder or action) as the service keeps it. XML
    /// serializable, for dragging; two items are equal when their UniqueIDs are.
    /// </summary>
    public class ShortcutItem : ShortcutIdentity
    {
        public delegate void HiddenChangedDelegate(ShortcutItem item);

        /// <summary>Raised when an item is deleted, so that the lists and fingers holding it let it go.</summary>
        public static event HiddenChangedDelegate OnItemDeleted;

        /// <summary>The service's API; MainWindow.TrueAPI is this one.</summary>
        public static TrueAPI TrueAPI = new TrueAPI();

        /// <summary>An ImageSource, held as object so that the class loads where WPF is absent.</summary>
        private object _thumbnail;

        public ShortcutItem()
        {
        }

        internal ShortcutItem(TA_Shortcut data)
        {
            Data = data;
            MacroFinger = TrueAPI.MacroFinger(UriString);
        }

        public string UniqueID { get { return Data.UniqueID; } set { Data.UniqueID = value; } }

        public string Title { get { return Data.Title; } set { Data.Title = value; } }

        public ShortcutKind Kind { get { return (ShortcutKind)Data.Kind; } set { Data.Kind = (int)value; } }

        public string UriString { get { return Data.Uri; } set { Data.Uri = value; } }

        [XmlIgnore]
        public Uri Uri { get { return new Uri(Data.Uri); } set { Data.Uri = value.ToString(); } }

        public string LoginUriString { get { return Data.Uri; } }

        /// <summary>The fingers the shortcut is put on.</summary>
        public FingerType MacroFinger { get; set; }

        /// <summary>A null path or file name leaves the stored one (no new picture was picked).</summary>
        public string ThumbnailPath { get { return Data.ThumbnailPath; } set { if (value != null) Data.ThumbnailPath = value; } }

        public string ThumbnailFileName { get { return Data.ThumbnailFileName; } set { if (value != null) Data.ThumbnailFileName = value; } }

        [XmlIgnore]
        public ImageSource Thumbnail
        {
            get
            {
                if (_thumbnail == null)
                    _thumbnail = GetThumbSource(ThumbnailPath, ThumbnailFileName);
                return (ImageSource)_thumbnail;
            }
            set { _thumbnail = value; }
        }

        [XmlIgnore]
        public ImageSource Icon { get { return Thumbnail; } }

        public new string Username { get { return DefaultUsername; } }

        public new string Password { get { return DefaultPassword; } }

        /// <summary>The picture in the file, or a program's icon; a blank image when there is none.</summary>
        public ImageSource GetThumbSource(string path, string fileName)
        {
            try
            {
                string file = System.IO.Path.Combine(path, fileName);
                if (Kind != ShortcutKind.Application)
                    return new BitmapImage(new Uri(file));
                using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(file))
                    return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception)
            {
                return BitmapSource.Create(1, 1, 96, 96, PixelFormats.Bgra32, null, new byte[4], 4);
            }
        }

        public void UpdateShortCut()
        {
            Save();
        }

        public bool Delete()
        {
            bool deleted = TrueAPIService.DeleteShortcut(UniqueID);
            if (OnItemDeleted != null)
                OnItemDeleted(this);
            return deleted;
        }

        /// <summary>Prints the website and its default account, once the user is verified.</summary>
        public void Print()
        {
            if (!TrueAPI.GetAuthentication())
                return;
            PrintDocument document = new PrintDocument();
            document.PrintPage += (sender, e) => e.Graphics.DrawString(string.Join(Environment.NewLine, Title, UriString, DefaultUsername, RealDefaultPassword),
                System.Drawing.SystemFonts.DefaultFont, System.Drawing.Brushes.Black, e.MarginBounds);
            document.Print();
        }

        public override bool Equals(object obj)
        {
            ShortcutItem other = obj as ShortcutItem;
            return other != null && other.UniqueID == UniqueID;
        }

        public override int GetHashCode()
        {
            return (UniqueID ?? string.Empty).GetHashCode();
        }
    }
}
