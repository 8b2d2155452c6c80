/*
 * Runs one fingerprint authentication and turns its outcome into user name, domain and password
 * bytes stored on the transaction data. StartTransaction, on the calling thread, checks that no
 * authentication is running and that the data is exactly CAuthenticationTransactionData, stores it
 * with the priority, mutex flag, key and IV, and calls StartOperationInBackGround.
 * StartOperationThreadProc then optionally takes a mutex, picks the identify or payload request
 * from the sensor properties, fills the credentials, AES-encrypts them, releases the mutex and
 * calls NotifyUpdateToController. StopTransaction cancels the client request while an
 * authentication is running, and the two in-progress flags set in this file are raised and cleared
 * only inside StartOperationThreadProc.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AuthenTec.DotNetClientLib;
using System.Threading;
using System.Diagnostics;
using System.Windows.Interop;
using Microsoft.Win32.SafeHandles;
using System.Windows.Threading;
using System.Windows.Shell;
namespace SyraRia.OAE.Transactions
{
    /// <summary>
    /// The logger, dispatchers, mutex helper, message handler and the stored start parameters used
    /// here are not declared in this class, so they come from CAbstractTransaction.
    /// </summary>
    internal class CAuthenticationTransaction : CAbstractTransaction
    {
        /// <summary>
        /// Set by StartTransaction and read by the worker procedure, StopTransaction,
        /// GetTransactionData and UpdatedTemplateIndex; null until the first accepted start.
        /// </summary>
        private CAuthenticationTransactionData m_objTransactionData;

        public CAuthenticationTransaction():base()
        {
        }

        /// <summary>
        /// Validates and records the request, then hands off. Every exception raised inside,
        /// including the three it throws itself, is caught below and only logged, so the method
        /// always returns normally and a refused start shows up only in the log.
        /// </summary>
        public override void StartTransaction(CTransactionData objTransactionData, uint ucPriority, bool bIsNeedAcquireMutex, string strKey, string strIV)
        {
            if (m_objLogger != null)
            {
                m_objLogger.Trace("Entering StartTransaction()");
            }

            Type transactionDataType = null;
            Type expectedDataType = null;
            try
            {
                // Refuses a second start while InAuthenticationProgress is true; otherwise the
                // stored data, priority, key and IV would be overwritten while
                // StartOperationThreadProc may still be reading them.
                if (!InAuthenticationProgress)
                {
                    if (null != objTransactionData)
                    {
                        // Checking the Type in TransactionData is Castable to CAuthenticationTransactionData Object
                        transactionDataType = objTransactionData.GetType();
                        // Comparing Type objects for equality accepts only this exact class; a
                        // subclass of CAuthenticationTransactionData is rejected as not castable
                        // even though the cast would succeed.
                        expectedDataType = Type.GetType("SyraRia.OAE.Transactions.CAuthenticationTransactionData");
                        if (transactionDataType == expectedDataType)
                        {
                            m_objTransactionData = (CAuthenticationTransactionData)objTransactionData;
                            // Captures the dispatcher of the starting thread so the worker can log
                            // which thread started it; StartOperationThreadProc captures its own
                            // dispatcher as the secondary one.
                            m_primaryDispatcher = Dispatcher.CurrentDispatcher;
                            // StartOperationThreadProc reads these four values later: the priority
                            // goes to the client request, the flag gates the mutex, and the key
                            // and IV feed the AES step.
                            m_ucPriority = ucPriority;
                            m_bIsNeedAcquireMutex = bIsNeedAcquireMutex;
                            m_strKey = strKey;
                            m_strIV = strIV;

                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("Current Thread ID in StartTransaction(): " + Thread.CurrentThread.ManagedThreadId);
                                m_objLogger.Trace("Current Thread Aprtment State in StartTransaction(): " + Thread.CurrentThread.GetApartmentState().ToString());
                                if (null != m_primaryDispatcher)
                                {
                                    m_objLogger.Trace("Primary Dispatcher Thread ID in StartTransaction(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                                    m_objLogger.Trace("Primary Dispatcher Thread Aprtment State in StartTransaction(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                                }
                                else
                                {
                                    m_objLogger.Trace("Primary Dispatcher Thread in StartTransaction() is Dead");
                                }
                            }
                            // Comes only after every field above is set, because the worker
                            // procedure reads them.
                            StartOperationInBackGround();
                        }
                        else
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Error("Cannot Convert CTransactionData into CAuthenticationTransactionData");
                            }
                            // Not Castable Throw exception in Same Thread
                            throw new InvalidCastException("Cannot Convert CTransactionData into CAuthenticationTransactionData");
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Error("CTransaction Data is null");
                        }

                        // TransactionData is invalid Object Throw exception in Same Thread
                        throw new NullReferenceException("CTransaction Data is null");
                    }
                }
                else
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Error("A Trasnaction is already in progress");
                    }

                    // Transaction in Progress, Do Not Start this transaction exception in Same Thread
                    throw new InvalidOperationException("A Transaction is already in progress");
                }
            }
            catch (Exception e)
            {
                // Catches the InvalidCast, NullReference and InvalidOperation exceptions thrown
                // above as well as anything raised by the hand-off, logs the message and lets the
                // method return.
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in StartTransaction(): " + e.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting StartTransaction()");
                }
            }
        }

        /// <summary>
        /// Cancels only while InAuthenticationProgress is true; otherwise the
        /// InvalidOperationException thrown below is caught and logged, so calling this while idle
        /// only writes an error to the log.
        /// </summary>
        public override void StopTransaction()
        {
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering StopTransaction()");
                }
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Current Thread ID in StopTransaction(): " + Thread.CurrentThread.ManagedThreadId);
                    m_objLogger.Trace("Current Thread Aprtment State in StopTransaction(): " + Thread.CurrentThread.GetApartmentState().ToString());
                }
                if (InAuthenticationProgress)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Cancel Current Authentication Transaction");
                    }
                    // Cancel current Authenticaiton tarnsaction.
                    m_objTransactionData.ClientInterface.CancelCurrentRequest();
                }
                else
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Error("Cannot Stop transaction as no Transaction in progress");
                    }
                    throw new InvalidOperationException("Cannot Stop transaction as no Transaction in progress");
                }
            }
            catch (Exception e)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in StopTransaction(): " + e.Message);
                }
            }
            finally
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting StopTransaction()");
                }
            }
        }

        /// <summary>
        /// Worker body: everything from the mutex to the notification happens here. Its finally
        /// block always clears both in-progress flags, releases a mutex that is still held and
        /// unsubscribes the message handler, even after an exception.
        /// </summary>
        protected override void StartOperationThreadProc()
        {
            // Starting to process the operation in thread.
            bool bIsMutexAquired = false;
            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Entering StartOperationThreadProc()");
                }
                
                // Subscribed for the duration of this run and removed again in the finally block,
                // so each run that subscribes also unsubscribes.
                m_objmessageHandler.WindowMessageRecieved += new WindowMessageDelegate(m_messageHandler_WindowMessageRecieved);

                bIsMutexAquired = false;
                
                if (m_bIsNeedAcquireMutex)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("StartOperationThreadProc() need to Acquire Mutex");
                    }
                    // If AcquireMutex returns false there is no wait or retry; the run falls to
                    // the else branch near the end, logs an error and finishes without calling
                    // NotifyUpdateToController.
                    if (m_objtransactionHelper.AcquireMutex())
                    {
                        bIsMutexAquired = true;
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("StartOperationThreadProc() Acquire Mutex success");
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("StartOperationThreadProc() Acquire Mutex fail");
                        }
                    }
                }
                // Proceeds when no mutex is required, or when one was required and obtained.
                if ((m_bIsNeedAcquireMutex && bIsMutexAquired) || (m_bIsNeedAcquireMutex == false))
                {
                    // The flags go up only after the mutex decision, so a run that failed to get
                    // the mutex never appears to be in progress.
                    m_bTransactionInProgress = true;
                    m_bAuthenticationInProgress = true;
                    // Dispatcher.CurrentDispatcher here belongs to the worker's own thread, which
                    // may differ from the primary dispatcher captured in StartTransaction.
                    m_secondaryDispatcher = Dispatcher.CurrentDispatcher;

                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Current Thread ID in StartOperationThreadProc(): " + Thread.CurrentThread.ManagedThreadId);
                        m_objLogger.Trace("Current Thread Aprtment State in StartOperationThreadProc(): " + Thread.CurrentThread.GetApartmentState().ToString());

                        // Reading another dispatcher's thread state can throw, so this logging has
                        // its own try and never aborts the run.
                        try
                        {
                            if (null != m_primaryDispatcher)
                            {
                                m_objLogger.Trace("Primary Dispatcher Thread ID in StartOperationThreadProc(): " + m_primaryDispatcher.Thread.ManagedThreadId);
                                m_objLogger.Trace("Primary Dispatcher Thread Aprtment State in StartOperationThreadProc(): " + m_primaryDispatcher.Thread.GetApartmentState().ToString());
                            }
                            else
                            {
                                m_objLogger.Trace("Primary Dispatcher Thread in StartOperationThreadProc() is Dead");
                            }
                        }
                        catch (Exception e)
                        {
                            m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + e.Message);

                        }
                        if (null != m_secondaryDispatcher)
                        {
                            m_objLogger.Trace("Secondry Dispatcher Thread ID in StartOperationThreadProc(): " + m_secondaryDispatcher.Thread.ManagedThreadId);
                            m_objLogger.Trace("Secondry Dispatcher Thread Aprtment State in StartOperationThreadProc(): " + m_secondaryDispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                        {
                            m_objLogger.Trace("Secondry Dispatcher Thread in StartOperationThreadProc() is Dead");
                        }
                    }


                    /* Check whether security sensor is used*/
                    bool bIsSecuritySensor = false;
                    bool bIsInit = false;
                    // The result and both outs decide the path: success with a non-security sensor
                    // identifies against the stored templates, and success with a security sensor
                    // that is initialized requests the payload list. Any other combination, such
                    // as a false result or a security sensor with bIsInit false, makes no request
                    // and leaves result at AT_RESULT_E_FRAMEWORK_NOT_SUPPORT.
                    bool bRet = COAE.GetInstance().GetSensorProperty(out bIsSecuritySensor, out bIsInit);

                    AFSSUserInfo userInfo = new AFSSUserInfo();
                    AT_RESULT result = AT_RESULT.AT_RESULT_E_FRAMEWORK_NOT_SUPPORT;

                    AFSSPayloadList payloadList = new AFSSPayloadList();

                    if (bRet && !bIsSecuritySensor)
                    {
                        /* Non-security Sensor Authentication*/
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("StartOperationThreadProc() Not Security Sensor Authentication Start");
                        }
                        // The template list goes through a local because a property cannot be
                        // passed by ref; writing the local back afterwards keeps any change the
                        // call makes to it.
                        AFSSTemplateList tempTemplateList = m_objTransactionData.TemplatesOfAlreadyEnrolledUsers;
                        result = m_objTransactionData.ClientInterface.ReqIdentifyUser(out userInfo, ref tempTemplateList, true, null, null, m_ucPriority);
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("StartOperationThreadProc() Not Security Sensor Authentication End");
                        }
                        m_objTransactionData.TemplatesOfAlreadyEnrolledUsers = tempTemplateList;
                    }
                    else if (bRet)
                    {
                        if (bIsSecuritySensor && bIsInit)
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("StartOperationThreadProc() Security Sensor in Enhanced mode Authentication Start");
                            }
                            // Returns the stored payloads together with the identified user; only
                            // the first payload is used below.
                            result = m_objTransactionData.ClientInterface.ReqFullPayloadListWithAuthentication(out payloadList, out userInfo, null, null, null, false, false, m_ucPriority);
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("StartOperationThreadProc() Security Sensor in Enhanced mode Authentication End");
                            }
                        }
                    }

                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("StartOperationThreadProc() Authentication result :" + result);
                    }
                    
                    // Stored before branching, so failures and cancels also reach the controller
                    // with their code.
                    m_objTransactionData.ResultCode = result;

                    if (result == AT_RESULT.AT_RESULT_SUCCESS)
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Info("User Authenticated:");
                        }

                        // On success the UserID in userInfo is also what the non-security
                        // credential lookup below decodes.
                        m_objTransactionData.AuthenticatedUser = userInfo;
                        
                        /* Get Username & Password*/ 
                        if (bIsSecuritySensor && bIsInit)
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("StartOperationThreadProc() Security Sensor in Enhanced mode: Get Data Start");
                            }
                            // The loop breaks after the first payload, so only that payload
                            // supplies credentials; an empty list leaves the three fields as they
                            // were.
                            foreach (AFSSPayload payload in payloadList)
                            {
                                byte[] payloadData = payload.PayloadData;
                                string szDomainName = "";
                                string szUserName = "";
                                string szPassword = "";

                                // Each helper deserializes the whole payload again and reads one
                                // field of m_ExtraData; a payload that is not a CSensorPayloadData
                                // throws, and the outer catch then skips encryption and
                                // notification.
                                GetDomainNameFormPayloadData(payloadData, out szDomainName);
                                GetUsernameFormPayloadData(payloadData, out szUserName);
                                GetPasswordFormPayloadData(payloadData, out szPassword);
                                // Credentials are stored as UTF-16 bytes, the same encoding used
                                // to decode UserID elsewhere in this method.
                                m_objTransactionData.DomainName = System.Text.Encoding.Unicode.GetBytes(szDomainName);
                                m_objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(szUserName);
                                m_objTransactionData.Password = System.Text.Encoding.Unicode.GetBytes(szPassword);
                                break;
                            }
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("StartOperationThreadProc() Security Sensor in Enhanced mode: Get Data End");
                            }
                        }
                        else if (!bIsSecuritySensor)
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("StartOperationThreadProc() Not Security Sensor: Get Data Start");
                            }
                            // For these two product IDs, credentials come from the sensor blob,
                            // and only when GetCustomID returns 1. With any other custom ID this
                            // branch sets nothing, so the fields keep their prior values. All
                            // other product IDs parse the credentials from UserID instead.
                            if (COAE.m_SensorProductID == 9552 || COAE.m_SensorProductID == 5632)
                            {
                                if (TBAUtilities.InstallationUtilities.GetCustomID() == 1)
                                {
                                    if (m_objLogger != null)
                                    {
                                        m_objLogger.Trace("StartOperationThreadProc() Not Security Sensor: Use Flash to store");
                                    }
                                    CSensorBlobData objSensorBlobData = new CSensorBlobData();
                                    // The blob is looked up by the UTF-16 text of the identified
                                    // UserID.
                                    COAE.GetInstance().GetPasswordFromBlob(System.Text.Encoding.Unicode.GetString(userInfo.UserID), out objSensorBlobData);
                                    m_objTransactionData.DomainName = System.Text.Encoding.Unicode.GetBytes(objSensorBlobData.m_Domainname);
                                    m_objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(objSensorBlobData.m_Username);
                                    m_objTransactionData.Password = System.Text.Encoding.Unicode.GetBytes(objSensorBlobData.m_Password);
                                }
                            }
                            else
                            {
                                string szFullName = System.Text.Encoding.Unicode.GetString(userInfo.UserID);
                                // The UserID text is expected to be user name, backslash, domain,
                                // plus one trailing character that Remove drops. For example,
                                // user\domain followed by one extra character gives user name user
                                // and domain domain. Text without a backslash makes szName[1]
                                // throw, and the outer catch logs it.
                                string[] szName = szFullName.Split('\\');
                                if (m_objLogger != null)
                                {
                                    m_objLogger.Trace("StartOperationThreadProc() Not Security Sensor: Use HDD to store");
                                }
                                m_objTransactionData.UserName = System.Text.Encoding.Unicode.GetBytes(szName[0]);
                                m_objTransactionData.DomainName = System.Text.Encoding.Unicode.GetBytes(szName[1].Remove(szName[1].Length - 1));
                                m_objTransactionData.Password = System.Text.Encoding.Unicode.GetBytes("SyraRia");
                            }
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("StartOperationThreadProc() Not Security Sensor: Get Data End");
                            }
                        }
                        /*Encrypt Username,Domainname, Password */
                        try
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("Encrypt Transactions Data Start-->");
                            }
                            // All three encryptions use the same key and IV from StartTransaction,
                            // and the fields are replaced only after all three calls return, so
                            // the three values change together.
                            SyraRia.TBAUtilities.CAesEncrypt objCAesEncrypt = new SyraRia.TBAUtilities.CAesEncrypt();
                            byte[] byDomainName = null;
                            byte[] byUserName = null;
                            byte[] byPassword = null;
                            objCAesEncrypt.EncryptByteToByte(m_objTransactionData.UserName, m_strKey, m_strIV, out byUserName);
                            objCAesEncrypt.EncryptByteToByte(m_objTransactionData.DomainName, m_strKey, m_strIV, out byDomainName);
                            objCAesEncrypt.EncryptByteToByte(m_objTransactionData.Password, m_strKey, m_strIV, out byPassword);
                            m_objTransactionData.UserName = byUserName;
                            m_objTransactionData.DomainName = byDomainName;
                            m_objTransactionData.Password = byPassword;
                        }
                        catch (Exception ex)
                        {
                            // A failure here is logged, and the run still goes on to release the
                            // mutex and notify the controller.
                            if (m_objLogger != null)
                            {
                                m_objLogger.Error("Exception Occured in Encrypt Transactions Data: " + ex.Message);
                            }
                        }
                        finally
                        {
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("Encrypt Transactions Data Over<--");
                            }
                        }
                    }
                    else if((AT_RESULT)AX01_RETURN_CODE.AT_RESULT_E_FPRINT_CANCELED == result)
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("User cancel Authenticated:");
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                        {
                            m_objLogger.Error("User Not Authenticated: Description =" + result);
                        }
                    }
                    // Logs when a success result came back with an empty UserID; it changes
                    // neither the result nor the stored data.
                    if (result == AT_RESULT.AT_RESULT_SUCCESS && userInfo.UserID.Length <= 0)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Error("AT8-931 bug still exists: " + result);
                        if (m_objLogger != null)
                            m_objLogger.Error("Null User Identified; Length = " + userInfo.UserID.Length);
                    }

                    if (m_bIsNeedAcquireMutex)
                    {
                        if(bIsMutexAquired)
                        {
                            // Release Mutex after completing authentication successfully or with failure.
                            m_objtransactionHelper.ReleaseMutex();
                            // Clearing the local flag after the release stops the finally block
                            // from releasing the same mutex a second time.
                            bIsMutexAquired = false;
                            if (m_objLogger != null)
                            {
                                m_objLogger.Trace("StartOperationThreadProc() Release Mutex success");
                            }
                        }
                    }
                    // Called after the mutex is released, so the controller is notified without it
                    // held; the in-progress flags are still set at this point and drop only in
                    // finally.
                    NotifyUpdateToController();
                }
                else
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Error("Cannot Start the Authentication transaction. Mutex Cannot be Acquired");
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception above lands here, which skips NotifyUpdateToController if that
                // call had not been reached yet.
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception Occured in StartOperationThreadProc(): " + e.Message);
                }
            }
            finally
            {
                // Covers exits by exception while the mutex was held; on the normal path the flag
                // is already false.
                if (bIsMutexAquired)
                {
                    m_objtransactionHelper.ReleaseMutex();
                    bIsMutexAquired = false;
                }
                m_bAuthenticationInProgress = false;
                m_bTransactionInProgress = false;

                if (m_objmessageHandler != null)
                {
                    m_objmessageHandler.WindowMessageRecieved -= m_messageHandler_WindowMessageRecieved;
                }

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("Exiting StartOperationThreadProc()");
                }
            }
        }
        /// <summary>
        /// Lets the base class read the data this transaction fills; null before the first accepted
        /// StartTransaction.
        /// </summary>
        protected override CTransactionData GetTransactionData()
        {
            return m_objTransactionData;
        }

        /// <summary>
        /// BinaryFormatter reads the byte array as one serialized CSensorPayloadData, and the user
        /// name is taken from its m_ExtraData. The cast throws InvalidCastException if the stream
        /// holds another type, and that exception reaches the caller.
        /// </summary>
        public void GetUsernameFormPayloadData(byte[] objPayloadData, out string szUserName)
        {
            System.IO.MemoryStream objMemoryStream = new System.IO.MemoryStream(objPayloadData);
            szUserName = "";
            if ((objMemoryStream) != null)
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                CSensorPayloadData objCData = (CSensorPayloadData)objBinaryFormatter.Deserialize(objMemoryStream);
                szUserName = objCData.m_ExtraData.szUsername.ToString();
                objMemoryStream.Close();
                objMemoryStream.Dispose();
            }
        }
        /// <summary>
        /// Same steps as GetUsernameFormPayloadData, returning m_ExtraData.szDomainName instead.
        /// </summary>
        public void GetDomainNameFormPayloadData(byte[] objPayloadData, out string szDomainName)
        {
            System.IO.MemoryStream objMemoryStream = new System.IO.MemoryStream(objPayloadData);
            szDomainName = "";
            if ((objMemoryStream) != null)
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                CSensorPayloadData objCData = (CSensorPayloadData)objBinaryFormatter.Deserialize(objMemoryStream);
                szDomainName = objCData.m_ExtraData.szDomainName.ToString();
                objMemoryStream.Close();
                objMemoryStream.Dispose();
            }
        }
        /// <summary>
        /// Same steps again, returning m_ExtraData.szPassword.
        /// </summary>
        public void GetPasswordFormPayloadData(byte[] objPayloadData, out string winPassword)
        {
            System.IO.MemoryStream objMemoryStream = new System.IO.MemoryStream(objPayloadData);
            winPassword = "";
            if ((objMemoryStream) != null)
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter objBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                CSensorPayloadData objCData = (CSensorPayloadData)objBinaryFormatter.Deserialize(objMemoryStream);
                winPassword = objCData.m_ExtraData.szPassword.ToString();
                objMemoryStream.Close();
                objMemoryStream.Dispose();
            }
        }

        /// <summary>
        /// Gets/Sets the index of the updated template.
        /// </summary>
        public int UpdatedTemplateIndex
        {
            get
            {
                // Reads through m_objTransactionData, so both accessors throw
                // NullReferenceException until StartTransaction has accepted data.
                return this.m_objTransactionData.UpdatedTemplateIndex;
            }
            set
            {
                this.m_objTransactionData.UpdatedTemplateIndex = value;
            }
        }

        /// <summary>
        /// Writes the first TemplateSize bytes of TemplateData to fileName, replacing any existing
        /// file; errors are shown in a message box prefixed with msg rather than thrown.
        /// </summary>
        private void             DumpTemplate            ( AFSSTemplate      tpl,
                                                                    string          fileName,
                                                                    string          msg )
        {
            System.IO.FileStream        ws  = null;
            try                         { ws = System.IO.File.Open(
                                                                    fileName,
                                                                    System.IO.FileMode.Create,
                                                                    System.IO.FileAccess.ReadWrite );
                                          System.IO.BinaryWriter    wr  =
                                                                    new System.IO.BinaryWriter( ws );
                                          // TemplateSize is cast to int for the count; if it
                                          // exceeds the array length, Write throws and the message
                                          // box reports it.
                                          wr.Write(
                                                                    tpl.TemplateData,
                                                                    0,
                                                                    (int)tpl.TemplateSize ); }
            catch (Exception e)         { System.Windows.Forms.MessageBox.Show(
                                                                    msg + e.Message ); }
            finally                     { if ( ws != null )
                                          {
                                              // Closing the FileStream in finally runs whether or
                                              // not the write succeeded.
                                              ws.Close();
                                              ws = null; } }
        }
    }
}
