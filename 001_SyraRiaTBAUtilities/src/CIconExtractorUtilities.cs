/*
 * Turns a file path into a WPF BitmapSource holding the shell's icon for that item, at a square
 * size given in pixels. A shell item is created from the parsing name and asked for an icon-only
 * image as a GDI bitmap handle. That handle is wrapped as a BitmapSource, and then the COM object
 * and the handle are released. Failures are logged and reported through the boolean result rather
 * than thrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Media.Imaging;
using NLog;
namespace SyraRia.TBAUtilities
{
    public class CIconExtractorUtilities
    {
        public CIconExtractorUtilities()
        {
            
            try
            {
                m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception )
            {
               
                m_objlogger = null;
            }
        }
        /// <summary>
        /// Static, so every constructor call reassigns the one logger shared by all instances. It
        /// stays null when GetLogger throws, which is why each log call checks it first.
        /// </summary>
        private static NLog.Logger m_objlogger = null;
        #region Public Members
        public bool ExtractVistaICON(string filename, int iBufferPixel, out BitmapSource objBitmap)
        {
            bool bRet = false;
            objBitmap = null;
            try
            {
                if (null != m_objlogger)
                {
                    
                    m_objlogger.Trace("Entering ExtractVistaICON(string,out BitmapSource)");
                }

                IShellItem nativeShellItem;
                IntPtr hBitmap = IntPtr.Zero;
                // Interface ID passed as the riid argument, so the out parameter comes back as
                // that interface and can then be cast for GetImage.
                Guid shellItem2Guid = new Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe");
                /* [in]  const  [unique]  WCHAR  *pszPath,
                 * [in]  [unique]  IBindCtx  *pbc,
                 * [in]  REFIID  riid,
                 * [out]  [iid_is][retval]  void  **ppv
                 */
                UnsafeNativeMethods.SHCreateItemFromParsingName(filename, IntPtr.Zero, shellItem2Guid, out nativeShellItem);
                
                /*  
                 * [in]  SIZE  size,
              	 * [in]  SIIGBF  flags,
                 * [out]  HBITMAP  *phbm
                 */
               ((IShellItemImageFactory)nativeShellItem).GetImage(new SIZE(iBufferPixel, iBufferPixel), SIIGBF.SIIGBF_ICONONLY, out hBitmap);
               // GetImage was asked for iBufferPixel by iBufferPixel, so 48 requests a 48x48
               // image. The returned handle is wrapped here, before DeleteObject runs on it two
               // lines down.
               objBitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap,IntPtr.Zero, Int32Rect.Empty,BitmapSizeOptions.FromEmptyOptions());
               Marshal.ReleaseComObject(nativeShellItem);
               UnsafeNativeMethods.DeleteObject(hBitmap);
               // bRet turns true only after every step has run. An exception at any step is logged
               // below and the method returns false.
               bRet = true;

            }
            catch(System.Exception e) 
            {
                if (null != m_objlogger)
                {
                    
                   m_objlogger.Error("Exception Occured in ExtractVistaICON(string,out BitmapSource): " + e.Message);
                }
            }
            finally
            {
                if (null != m_objlogger)
                {
                  
                    m_objlogger.Trace("Exiting ExtractVistaICON(string,out BitmapSource) With bRet = " + bRet.ToString());
                }
            }

            return bRet;
        }//end extractvistaicon()

        #endregion
    }
}
