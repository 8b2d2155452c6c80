using System;
using System.Reflection;
using System.IO;

namespace IEWebSiteLogon.UI
{
    public class UIResource
    {
        /// <summary>
        /// Settable, so assigning a different assembly redirects every later lookup to that
        /// assembly's resources and name prefix.
        /// </summary>
        public Assembly TheAssembly { get; set; }
        public UIResource()
            : this(Assembly.GetExecutingAssembly())
        {
        }

        public UIResource(Assembly asm)
        {
            TheAssembly = asm;
        }

        /// <summary>
        /// Always labels the data as image/png, whatever the bytes are. For example, a 3-byte
        /// buffer gives the prefix followed by 4 base64 characters.
        /// </summary>
        public static string FromDataToSrc(byte[] buffer)
        {
            return "data:image/png;base64," + Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// If the assembly's simple name is IEWebSiteLogon, this looks up
        /// "IEWebSiteLogon.Resources.Images.help.png". The name must match the embedded resource
        /// name exactly, because the lookup is case-sensitive.
        /// </summary>
        public byte[] Help
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.help.png", TheAssembly.GetName().Name));
            }
        }

        public byte[] Help2
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.help2.png", TheAssembly.GetName().Name));
            }
        }

        public byte[] Logo
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.logo.png", TheAssembly.GetName().Name));
            }
        }

        public byte[] LogoPV
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.logo_pv.png", TheAssembly.GetName().Name));
            }
        }

        public byte[] Logo2
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.logo2.png", TheAssembly.GetName().Name));
            }
        }

        public byte[] Play
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.play.png", TheAssembly.GetName().Name));
            }
        }

        public byte[] Pause
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.pause.png", TheAssembly.GetName().Name));
            }
        }

        public byte[] Trangle
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.trangle.png", TheAssembly.GetName().Name));
            }
        }


        public byte[] Hands
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.hands.png", TheAssembly.GetName().Name));
            }
        }

        /// <summary>
        /// Same naming scheme, but this resource is a .gif; FromDataToSrc would still label it
        /// image/png.
        /// </summary>
        public byte[] Discovery
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.discovery.gif", TheAssembly.GetName().Name));
            }
        }

        public byte[] Enrollment
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.enrollment.gif", TheAssembly.GetName().Name));
            }
        }


        /// <summary>
        /// Bitmap resource; the file names in this group keep their mixed case, which must match
        /// the embedded names.
        /// </summary>
        public byte[] DiscoCompNobioVIP
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.DiscoCompNobioVIP.bmp", TheAssembly.GetName().Name));
            }
        }

        public byte[] DiscoLogo
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.DiscoLogo.bmp", TheAssembly.GetName().Name));
            }
        }

        public byte[] StartVideo
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.StartVideo.bmp", TheAssembly.GetName().Name));
            }
        }

        public byte[] DiscoCompNobio
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.DiscoCompNobio.bmp", TheAssembly.GetName().Name));
            }
        }
        public byte[] Error
        {
            get {
                return GetResourceData(
                     String.Format("{0}.Resources.Images.error.png", TheAssembly.GetName().Name));
            }
        }

        /// <summary>
        /// Opens the named stream and sizes the buffer from the stream's Length. It fills the
        /// buffer with a single Read call, and the using block disposes the stream.
        /// </summary>
        private byte[] GetResourceData(string name)
        {
            byte[] data = null;
            using (Stream s = TheAssembly.GetManifestResourceStream(name))
            {
                if (s == null)
                {
                    // A missing resource raises NullReferenceException with this message instead
                    // of returning null, so every property above throws when its image is not
                    // embedded.
                    throw new NullReferenceException("Resource stream should not be null.");
                }
                data = new byte[s.Length];
                s.Read(data, 0, data.Length);
            }

            return data;
        }
    }
}
