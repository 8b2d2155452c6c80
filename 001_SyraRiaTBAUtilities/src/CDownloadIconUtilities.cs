/*
 * Fetches a website's favicon and returns it as PNG bytes. DownloadWebIcon first tries the
 * normalized site address plus /favicon.ico. If that fails, it downloads the site's page, searches
 * the first bytes read for a "shortcut icon" link and tries the address found there. Each HTTP
 * request runs on a worker thread that the caller joins for at most 3.5 seconds and aborts on
 * timeout. Worker and caller exchange the target address, the response object and a success flag
 * through instance fields, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using NLog;

namespace SyraRia.TBAUtilities
{
    public class CDownloadIconUtilities
    {
        /// <summary>
        /// Static, yet reassigned by every constructor call; all uses check it for null.
        /// </summary>
        private static Logger m_objlogger = null;
        /// <summary>
        /// Only the first read of up to this many bytes of the page is searched for the icon link.
        /// </summary>
        private const int WebContentBufSize = 1024;
        /// <summary>
        /// Written by whichever worker thread ran last and read only by the caller after Join
        /// confirms the worker has ended.
        /// </summary>
        private HttpWebRequest m_objHttpWebRequest = null;
        /// <summary>
        /// Holds the response obtained by the last worker; the caller reads its stream and closes
        /// it in its finally block.
        /// </summary>
        private HttpWebResponse m_objHttpWebResponse = null;
        /// <summary>
        /// Passes the icon address to DownloadFavIconThread, which takes no parameters.
        /// </summary>
        private string m_strFavIcon = "";
        /// <summary>
        /// Set only by DownloadFavIconThread; it is reset before each worker starts so that an
        /// earlier success does not count.
        /// </summary>
        private bool m_bIsDownloadIconSucc = false;
        /// <summary>
        /// Normalized site address, used by DownloadWebContentThread as the page address and as the
        /// prefix for relative icon paths.
        /// </summary>
        private string m_strWebName = "";
        private bool m_bIsDownloadWebContentSucc = false;

        public CDownloadIconUtilities()
		{
			try
			{

                m_objHttpWebRequest = null;
                m_objHttpWebResponse = null;
                m_strFavIcon = "";
                m_bIsDownloadIconSucc = false;
                m_strWebName = "";
                m_bIsDownloadWebContentSucc = false;

				m_objlogger = NLog.LogManager.GetLogger("SyraRia.TBAUtilities.log");
			}
			catch (Exception)
			{
				m_objlogger = null;
            }
        }

        public bool DownloadWebIcon(string strWebName, out byte[] byFavIcon)
        {
            bool bRet = false;
            byFavIcon = null;

            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering DownloadWebIcon()");
                }

                string strFavIconAddress = "";
                // The result is not checked; an unusable address simply makes DownloadFavIcon
                // fail, which triggers the page-parsing fallback.
                GetFavIconAddress(strWebName, out strFavIconAddress);
                bRet = DownloadFavIcon(strFavIconAddress, out byFavIcon);
                if (!bRet)
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Trace("Use another method to get favorite icon's address");
                    }
                    bRet = GetFavIconAddressFromWebContent(strWebName, out strFavIconAddress);
                    if (bRet)
                    {
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace("Use another method to get favorite icon's address successfully");
                        }
                        // The second attempt runs only when an address was extracted from the
                        // page; otherwise bRet stays false and byFavIcon stays null.
                        bRet = DownloadFavIcon(strFavIconAddress, out byFavIcon);
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in DownloadWebIcon(): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting DownloadWebIcon() With bRet = " + bRet);
                }
            }
            return bRet;
        }

        private string ProcessWebName(string strWebName)
        {
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering ProcessWebName()");
                }

                if ((!strWebName.StartsWith("http://")) &&
                    (!strWebName.StartsWith("http:\\\\")) &&
                    (!strWebName.StartsWith("https:\\\\")) &&
                    (!strWebName.StartsWith("https://")))
                {
                    strWebName = "http://" + strWebName;
                }
                if (strWebName.EndsWith("/"))
                {
                    strWebName = strWebName.TrimEnd("/".ToCharArray());
                }
                else if (strWebName.EndsWith("\\"))
                {
                    strWebName = strWebName.TrimEnd("\\".ToCharArray());
                }
            }
            catch (Exception e)
            {
                // A null name makes StartsWith throw; the exception is logged and null is
                // returned.
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in ProcessWebName(): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting ProcessWebName()");
                }
            }
            return strWebName;
        }

        private bool GetFavIconAddress(string strWebName, out string strFavIconAddress)
        {
            bool bRet = false;
            strFavIconAddress = "";
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering GetFavIconAddress()");
                }

                strFavIconAddress = ProcessWebName(strWebName);
                strFavIconAddress = strFavIconAddress + "/favicon.ico";
                bRet = true;

            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetFavIconAddress(): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetFavIconAddress() With bRet = " + bRet);
                }
            }
            return bRet;
        }

        private bool GetFavIconAddressFromWebContent(string strWebName, out string strFavIconAddress)
        {
            bool bRet = false;
            strFavIconAddress = "";

            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering GetFavIconAddressFromWebContent()");
                }

                m_strWebName = ProcessWebName(strWebName);


                #region Start Thread to DownaLoad the Web Content With Timeout Restricted
                // Reset before starting the worker so that a success from an earlier call is not
                // read as this one's.
                m_bIsDownloadWebContentSucc = false;
                System.Threading.Thread myThread = new System.Threading.Thread(new System.Threading.ThreadStart(DownloadWebContentThread));
                myThread.Start();
                // Join returns true if the worker ended within 3500 ms. The request timeout of
                // 2500 ms is shorter, so a slow server normally ends the worker with a failure
                // before the join expires.
                bRet = myThread.Join(3500);
                if ( bRet == false)
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Trace("Timeout, Abort DownloadWebContentThread()");
                    }
                    // Abort stops a worker that is still blocked; the flag stays false and bRet is
                    // false.
                    myThread.Abort();
                }
                else
                {
                    // A finished thread is not enough on its own: only the flag shows that a
                    // response was actually obtained.
                    if (m_bIsDownloadWebContentSucc == true)
                    {
                        bRet = true;
                    }
                }

                #endregion

                if (bRet == true)
                {
                    //Read Website Content Stream Data From HttpWebResponse
                    if (m_objlogger != null)
                    {
                        m_objlogger.Trace("Read Website Content Stream Data from HttpWebResponse");
                    }
                    bRet = false;                  
                    int nReadSize = 0;
                    Byte[] BufData = new Byte[WebContentBufSize];
                    String strData = "";
                    Stream stResponseStream = m_objHttpWebResponse.GetResponseStream();

                    //First Read
                    nReadSize = stResponseStream.Read(BufData, 0, BufData.Length);
                    //Not Read to end use one time is enough
                    if (nReadSize != 0)
                    {
                        if (m_objlogger != null)
                        {
                            m_objlogger.Trace("Get Shortcut Icon Address");
                        }

                        //Change Data From Bytes To ASCII String
                        strData = System.Text.Encoding.ASCII.GetString(BufData);
                        //The Mark Of Shortcut Icon Address
                        string strMark = "shortcut icon";
                        //Find Shortcut Icon Address
                        int nPosShortcutIconBegin = strData.ToLower().IndexOf(strMark);
                        if (-1 != nPosShortcutIconBegin)
                        {

                            //Remove Things That Not Need
                            string strFavIconAddressTemp = strData.Remove(0, nPosShortcutIconBegin + strMark.Length + 3);
                            //Pick Favorite Icon Address Out
                            int nFirstQM
                                 = strFavIconAddressTemp.IndexOf("\"", 0, strFavIconAddressTemp.Length);
                            int nSecondQM
                                 = strFavIconAddressTemp.IndexOf("\"", nFirstQM + 1, strFavIconAddressTemp.Length - (nFirstQM + 1));
                            // Continuing the example: the quotes sit at indexes 4 and 17, so the
                            // substring starts at 5 with length 12 and gives "/favicon.ico". If a
                            // quote is missing, IndexOf returns -1, the call throws, and the catch
                            // leaves bRet false.
                            strFavIconAddress = strFavIconAddressTemp.Substring(nFirstQM + 1, nSecondQM - (nFirstQM + 1));
                            if (m_objlogger != null)
                            {
                                m_objlogger.Trace("Favorite Icon Address In Website Content: " + strFavIconAddress);
                            }

                            if ((!strFavIconAddress.StartsWith("http://")) &&
                                (!strFavIconAddress.StartsWith("http:\\\\")) &&
                                (!strFavIconAddress.StartsWith("https:\\\\")) &&
                                (!strFavIconAddress.StartsWith("https://")))
                            {
                                strFavIconAddress = m_strWebName + strFavIconAddress;
                            }
                            bRet = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in GetFavIconAddressFromWebContent(): " + e.Message);
                }
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting GetFavIconAddressFromWebContent() With bRet = " + bRet);
                }
                // Closes the page response whether or not it was read.
                if (m_objHttpWebResponse != null)
                {
                    m_objHttpWebResponse.Close();
                }
            }
            return bRet;
        }

        private void DownloadWebContentThread()
        {
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering DownloadWebContentThread()");
                }

                // Uses the normalized address the caller stored in m_strWebName before starting
                // this thread.
                m_objHttpWebRequest = (HttpWebRequest)HttpWebRequest.Create(m_strWebName);
                m_objHttpWebRequest.Timeout = 2500;
                m_objHttpWebRequest.KeepAlive = false;
                // HttpWebRequest throws WebException for error status codes as well as for network
                // failures and timeouts, so the flag is true only after a successful response.
                m_objHttpWebResponse = (HttpWebResponse)m_objHttpWebRequest.GetResponse();
                m_bIsDownloadWebContentSucc = true;
              
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in DownloadWebContentThread(): " + e.Message);
                }
                m_bIsDownloadWebContentSucc = false;
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting DownloadWebContentThread()");
                }
            }
        }

        private bool DownloadFavIcon(string strFavIconAddress, out byte[] byFavIcon)
        {
            bool bRet = false;
            byFavIcon = null;

            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering DownloadFavIcon()");
                    m_objlogger.Trace("Favorite Icon Address: " + strFavIconAddress);
                }


                #region Start Thread to DownaLoad the FavIcon With Timeout Restricted
                // The address must be stored in the field before the thread starts, because the
                // thread reads it from there.
                m_strFavIcon = strFavIconAddress;

                m_bIsDownloadIconSucc = false;
                System.Threading.Thread myThread = new System.Threading.Thread(new System.Threading.ThreadStart(DownloadFavIconThread));
                myThread.Start();
                bRet = myThread.Join(3500);
                if (bRet == false)
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Trace("Timeout, Abort DownloadFavIconThread()");
                    }
                    myThread.Abort();
                }
                else
                {
                    if (m_bIsDownloadIconSucc == true)
                    {
                        bRet = true;
                    }
                }

                #endregion


                if (bRet == true)
                {
                    //Read FavIcon Stream Data From HttpWebResponse
                    if (m_objlogger != null)
                    {
                        m_objlogger.Trace("Read FavIcon Stream Data From HttpWebResponse");
                    }
                    // Image.FromStream decodes the icon from the response body; content that is
                    // not an image throws, and the catch below turns this into false.
                    Image objFavIcon = Image.FromStream(m_objHttpWebResponse.GetResponseStream());
                    MemoryStream objMemuryStream = new MemoryStream();
                    // Re-encoding as PNG gives callers one format whatever format the server sent.
                    objFavIcon.Save(objMemuryStream, ImageFormat.Png);
                    m_objHttpWebResponse.Close(); 
                    byFavIcon = objMemuryStream.ToArray();
                 }
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in DownloadFavIcon(): " + e.Message);
                }
                bRet= false;
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting DownloadFavIcon() With bRet = " + bRet);
                }
                // Runs on every path, so the response is closed even when decoding throws; on
                // success it was already closed above.
                if (m_objHttpWebResponse != null)
                {
                    m_objHttpWebResponse.Close();
                }
            }
            return bRet;
        }


        private void DownloadFavIconThread()
        {
            try
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Entering DownloadFavIconThread()");
                }
                // Reads the address that DownloadFavIcon stored just before starting this thread,
                // and stores the response for the caller to read after Join.
                m_objHttpWebRequest = (HttpWebRequest)HttpWebRequest.Create(m_strFavIcon);
                m_objHttpWebRequest.Timeout = 2500;
                m_objHttpWebResponse = (HttpWebResponse)m_objHttpWebRequest.GetResponse();
                m_bIsDownloadIconSucc = true;
            }
            catch (Exception e)
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Error("Exception Occured in DownloadFavIconThread(): " + e.Message);
                }
                m_bIsDownloadIconSucc = false;
            }
            finally
            {
                if (m_objlogger != null)
                {
                    m_objlogger.Trace("Exiting DownloadFavIconThread()");
                }

            }
        }
    }
}
