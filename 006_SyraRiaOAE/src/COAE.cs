using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using Lib = AuthenTec.DotNetClientLib;
using SyraRia.OAE.Domain;
using NLog;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using SyraRia.OAE.Transactions;
using SyraRia.TBAUtilities;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Diagnostics;

namespace SyraRia.OAE
{
    public partial class COAE:IOAE
    {
 #region Variables

        /// <summary>
        /// One client object per instance. Initialize starts it with the sensor callback and
        /// connects it to the service; UnInitialize and the finalizer shut it down, but only while
        /// m_bInitialized is true, so a client that connected without finding a sensor is not shut
        /// down by them.
        /// </summary>
        private readonly Lib.IAFSSClient m_client = new Lib.IAFSSClient();
        /// <summary>
        /// Identifies this client to the service; Initialize passes it as the first argument of
        /// ConnectToService.
        /// </summary>
        private readonly byte m_clientSecurityId = 253;

        /// <summary>
        /// Returned unchanged by GetPassPhrase, which DeleteFingerprint, UpdatePassword and
        /// GetPassword pass to the secure client calls as the owner pass phrase. It holds the empty
        /// string until it is assigned.
        /// </summary>
        private string m_ownerPassPhrase = string.Empty;
        /// <summary>
        /// Returned unchanged by GetSensorSerialNumber; it starts as the empty string.
        /// </summary>
        private string m_sensorSerialNumber = string.Empty;
        /// <summary>
        /// Backing delegate of the OAEUpdates event. FireTransactionEvent invokes it directly on
        /// the dispatcher thread and ThreadHandler invokes it after a thread switch; the
        /// Synchronized accessors below guard changes to it.
        /// </summary>
        private OAEEventHandler m_oaeEventHandler;
        /// <summary>
        /// Backing delegate of the SensorStatusUpdates event, invoked by FireSensorStatusEvent on
        /// whatever thread delivered the sensor callback.
        /// </summary>
        private SensorStatusHandler m_sensorStatusHandler;
        /// <summary>
        /// The instance returned by GetInstance. Init, which the constructor runs, sets it to null,
        /// so GetInstance can only store the new object after the constructor has returned, which
        /// is the order it uses.
        /// </summary>
        private static COAE g_Instance = null;
        /// <summary>
        /// Becomes true only when Initialize has connected to the service, found a connected sensor
        /// and InitSensor succeeded. It gates the transaction starts, backup export and import, and
        /// the client shutdown in UnInitialize and the finalizer; the property getters use it to
        /// decide whether to call Initialize.
        /// </summary>
        private bool m_bInitialized = false;
        /// <summary>
        /// Dispatcher onto which FireTransactionEvent marshals events. It is captured from the
        /// constructing thread and captured again from the calling thread at every transaction
        /// start, so results return to the thread that started the most recent transaction.
        /// </summary>
        private System.Windows.Threading.Dispatcher m_Dispatcher;
        /// <summary>
        /// Wraps ThreadHandler so that Dispatcher.BeginInvoke, which takes a Delegate argument, can
        /// queue it with the event object as its single parameter.
        /// </summary>
        private ThreadSwitchDelegate m_objthreadSwitchDelegate;
        /// <summary>
        /// The transaction most recently created by a Start method. AbortTransaction stops it,
        /// TransactionHandler removes and re-adds its subscription, and
        /// SetCurrentTransactionUpdatedTemplateIndex writes into it.
        /// </summary>
        private CAbstractTransaction m_objTransaction;
        /// <summary>
        /// Set once by the static constructor and left null if logger creation throws, which is why
        /// logging sites test it before use.
        /// </summary>
        private static Logger m_objLogger = null;

        /// <summary>
        /// When false, FireTransactionEvent forwards nothing to OAEUpdates subscribers, neither
        /// transaction results nor raw sensor events; SensorStatusUpdates subscribers still receive
        /// sensor arrivals and removals.
        /// </summary>
        private bool m_bHandleTransactionEvent = true;

        /// <summary>
        /// Result of the last InitSensor call inside Initialize, false when it threw;
        /// GetSensorProperty reports it as isSensorAccessibility and Initialize copies it into
        /// m_bInitialized.
        /// </summary>
        private volatile bool m_sensorAccessibility = false;
        /// <summary>
        /// Reported as isSecureSensor by GetSensorProperty; InitSensor writes false to it on
        /// success.
        /// </summary>
        private volatile bool m_IsSensorSecurity = false;
        /// <summary>
        /// Name of the first sensor from InitSensor. Every legacy PBA call passes it to select the
        /// sensor, so it must be set by a successful InitSensor before those calls mean anything.
        /// Being static, it is shared by all COAE instances.
        /// </summary>
        public static string m_SensorName = string.Empty;
        /// <summary>
        /// Product ID of the first sensor as stored by InitSensor from the descriptor's
        /// ProductVersion; it keeps its default of 0 until InitSensor succeeds.
        /// </summary>
        public static int m_SensorProductID;                  //sensor  id
        /// <summary>
        /// Written by InitSensor only for the two product IDs it checks and only when the internal
        /// store is available; RecoverySensorFlash clears it after a successful recovery.
        /// </summary>
        public static bool b_SensorFlashCorrupt = false;           //flash status
        /// <summary>
        /// Copied by InitSensor from IsInternalDataStoreAvailable for the same two product IDs;
        /// RecoverySensorFlash attempts recovery only when it is true.
        /// </summary>
        public static bool b_SensorHaveFlash = false;              //flash available
        /// <summary>
        /// Interface ID passed to GetExtensionInterface; each caller casts the returned object to
        /// Lib.ILegacyPBA to reach the PBA slot functions.
        /// </summary>
        public static readonly Guid IIDLEGACYPBA = new Guid(0x2f266b11, 0xd00, 0x4d13, 0x9a, 0x93, 0xfb, 0xa3, 0x2f, 0x15, 0x5, 0xe5);
        
#endregion

 #region constructure and destructure function
        /// <summary>
        ///Constructor
        /// </summary>
        public COAE()
        {
            // Any exception in setup is caught and logged, so construction completes and
            // GetInstance receives an object even if part of the setup failed.
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering COAE()");

                // Init runs first because it nulls the delegate and dispatcher fields; the two
                // assignments that follow must come after it or they would be wiped.
                Init();
                m_objthreadSwitchDelegate = new ThreadSwitchDelegate(ThreadHandler);
                // Captures the constructing thread's dispatcher. Dispatcher.CurrentDispatcher
                // creates a dispatcher for the thread when it has none, so this field is not null
                // after construction.
                m_Dispatcher = Dispatcher.CurrentDispatcher;

                if (m_objLogger != null)
                    m_objLogger.Trace("COAE() Completed");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in COAE(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting COAE()");
            }
        }

        /// <summary>
        /// The static constructor runs once per application domain, before the first instance or
        /// static member is used, so the logger and the assembly resolve handler are set up a
        /// single time however many instances are created.
        /// </summary>
        static COAE()
        {
            try
            {
                m_objLogger = LogManager.GetLogger("SyraRia.OAE.Log");
                AppDomain CurrentDomain = AppDomain.CurrentDomain;
                // Hooks the domain-wide AssemblyResolve event, which the runtime raises only after
                // its normal probing fails to find an assembly.
                CurrentDomain.AssemblyResolve += new ResolveEventHandler(currentDomain_AssemblyResolve);
            }
            catch (Exception)
            {
                // Leaves the logger null; logging sites test for null before each call, so the
                // class works without a log.
                m_objLogger = null;
            }
        }

        /// <summary>
        ///currentDomain_AssemblyResolve
        /// </summary>
        private static Assembly currentDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
        {
            Assembly myAssembly = null;
            Assembly parent = null;
            String CopyTo = "";

            parent = Assembly.GetExecutingAssembly();
            AssemblyName[] references = parent.GetReferencedAssemblies();
            
            foreach (AssemblyName assmbName in references)
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("strAssmbName.FullName : " + assmbName.FullName);

                // Compares only the text before the first comma on both sides, so version, culture
                // and public key token are ignored; the first reference with the same simple name
                // ends the search.
                if (assmbName.FullName.Substring(0, assmbName.FullName.IndexOf(",")) == args.Name.Substring(0, args.Name.IndexOf(",")))
                {
                    CopyTo = parent.Location;
                    // Cuts the location after its last backslash, keeping that separator, so the
                    // folder path ends in a backslash before the file name is appended.
                    int slice = CopyTo.LastIndexOf('\\');
                    CopyTo = CopyTo.Remove(slice + 1);
                    CopyTo = CopyTo + args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll";
                    break;
                }
            }

            if (CopyTo != "")
            {
                // LoadFrom loads the file at the built path; if no file is there, LoadFrom throws
                // from inside the resolve event.
                myAssembly = Assembly.LoadFrom(CopyTo);
            }
            else
            {
                myAssembly = null;
            }

            return myAssembly;
        }

        /// <summary>
        /// Creates the single instance on the first call and returns the same object on every later
        /// call.
        /// </summary>
        public static COAE GetInstance()
        {
            try
            {
                // Only the first call constructs; the constructor catches its own exceptions, so
                // the stored object exists even when its setup logged an error.
                if (g_Instance == null)
                    g_Instance = new COAE();
            }
            catch
            {

            }
            return g_Instance;
        }
        /// <summary>
        /// Sets the updated template index on the current transaction only when its runtime type,
        /// compared by full type name, is CAuthenticationTransaction; for enrollment or any other
        /// transaction type the index is ignored. m_objTransaction must already hold a transaction
        /// from one of the Start methods.
        /// </summary>
        public void SetCurrentTransactionUpdatedTemplateIndex(int index)
        {
            if (m_objTransaction.GetType().ToString() == "SyraRia.OAE.Transactions.CAuthenticationTransaction")
            {
                ((CAuthenticationTransaction)m_objTransaction).UpdatedTemplateIndex = index;
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~COAE()
        {
            // Runs on the finalizer thread when the instance is collected. It shuts the client
            // down only if it is still initialized, so an earlier UnInitialize turns it into
            // logging only; exceptions are logged and not rethrown.
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Enter ~COAE() Destructor");
                if (m_bInitialized)
                {
                    if (m_objLogger != null) 
                        m_objLogger.Trace("Releasing the sensor connection");
                    m_client.Shutdown();
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in ~COAE() Destructor(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting ~COAE() Destructor");
            }
        }

#endregion

 #region system

        /// <summary>
        /// Maps the client library's DLL major version to an SDK type: 8 gives SDK_AT8, 9 gives
        /// SDK_AT9, and any other major version, or any exception, leaves SDK_None.
        /// </summary>
        public eSDKType GetSDKType()
        {
            eSDKType eRet = eSDKType.SDK_None;

            try
            {
                // Attempts initialisation first but goes on even if it failed, because Initialize
                // catches and logs its own exceptions; the version query then runs against the
                // client either way.
                if (!this.m_bInitialized)
                            Initialize();

                Lib.AFSSSoftwareVersions versions;

                this.m_client.GetSoftwareVersions(out versions);

                switch (versions.GetClientDllVersion.MajorVersion)
                {
                    case 8:
                        eRet = eSDKType.SDK_AT8;
                        break;
                    case 9:
                        eRet = eSDKType.SDK_AT9;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetSDKType(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetSDKType() With eRet = " + eRet.ToString());
            }
            return eRet;
        }

        public void Test()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering Test()");

                if (m_bInitialized)
                {
                    if (m_client != null)
                    {
                        Lib.AFSSPolicySettings objPolicySettings;

                        m_client.GetPolicy(out objPolicySettings);
                        bool b_5 = objPolicySettings.EnhancedSecurityMode; ;
                        bool b_6 = objPolicySettings.PBAEnabled; ;
                    }
                }
           
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in Test(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting Test()");
            }
        }

        /// <summary>
        /// Gathers the sensor state in one call: security and accessibility from GetSensorProperty,
        /// plus product ID and flash flags from the static fields InitSensor wrote.
        /// </summary>
        public bool GetSensorAllProperty(out bool bIsSecurity, out bool bIsInit, out int m_SensorID, out bool bHaveFlash, out bool bFlashCorrupt)
        {
            if (m_objLogger != null)
                m_objLogger.Trace("Entering GetSensorAllProperty()");

            bool bRet = false;

            // All five outputs get defaults before the try, so the caller sees false and 0
            // wherever GetSensorProperty or the copies below do not get to set them.
            bIsSecurity = false;
            bIsInit = false;
            m_SensorID = 0;
            bHaveFlash = false;
            bFlashCorrupt = false;

            try
            {
                // GetSensorProperty returns true whenever it does not throw, even when
                // initialisation failed, so bIsInit rather than the return value tells the caller
                // whether the sensor is usable. Example: with no sensor attached, the method
                // returns true with bIsInit false and the ID 0.
                if (GetSensorProperty(out bIsSecurity, out bIsInit))
                {
                    m_SensorID = m_SensorProductID;
                    bHaveFlash = b_SensorHaveFlash;
                    bFlashCorrupt = b_SensorFlashCorrupt;
                    bRet = true;
                }

                if (m_objLogger != null)
                    m_objLogger.Trace("bHaveFlash = " + bHaveFlash + ", bFlashCorrupt = " + bFlashCorrupt);
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetSensorAllProperty(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetSensorAllProperty()");
            }
            return bRet;
        }

        /// <summary>
        /// Tries to repair a corrupt internal store on the sensor and returns true only when the
        /// client reports success.
        /// </summary>
        public bool RecoverySensorFlash()
        {
            if (m_objLogger != null)
                m_objLogger.Trace("Entering RecoverySensorFlash()");

            bool bRet = false;

            try
            {
                // Recovery is attempted only when InitSensor found an internal store that is
                // available and corrupt; otherwise the method returns false without calling the
                // sensor.
                if (b_SensorHaveFlash && b_SensorFlashCorrupt)
                {
                    Lib.AT_RESULT objResult = this.m_client.RecoverCorruptFlash();
                    if (objResult == Lib.AT_RESULT.OK)
                    {
                        bRet = true;
                        // Clearing the static flag makes GetSensorFlashStatus and later calls here
                        // see the store as repaired without reading the sensor descriptor again.
                        b_SensorFlashCorrupt = false;
                    }

                    if (m_objLogger != null)
                        m_objLogger.Trace("RecoverCorruptFlash() return " + objResult);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in RecoverySensorFlash(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting RecoverySensorFlash()");
            }

            return bRet;
        }

        /// <summary>
        /// Brings the client up in a fixed order: install the callback, connect to the service,
        /// check that a sensor is attached, then read its descriptor. Every failure is caught and
        /// logged inside this method, so callers learn the outcome only through m_bInitialized and
        /// the values GetSensorProperty reports.
        /// </summary>
        public void Initialize()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering Initialize()");
                // Does nothing once initialized, so the getters that call Initialize on every use
                // cost one check after the first success.
                if (!m_bInitialized)
                {
                    if (m_client != null)
                    {
                        if (m_objLogger != null) 
                            m_objLogger.Trace("Install callback function");
                        // Startup installs HandleSensorEvent as the client's callback before the
                        // connection is made; from then on sensor events flow into OAEUpdates and
                        // SensorStatusUpdates.
                        m_client.Startup(HandleSensorEvent);
                        
                        if (m_objLogger != null) 
                            m_objLogger.Trace("Connect To Service");
                        // Passes the client identifier and the value 10 to ConnectToService; any
                        // result other than OK ends initialisation.
                        Lib.AT_RESULT result = m_client.ConnectToService(m_clientSecurityId, 10);
 
                        if (result != Lib.AT_RESULT.OK)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("Connect To Service Failed. Releasing the sensor connection");
                            // Shuts the client down before throwing. The exception is caught by
                            // this method's own handler and only logged, so callers see the
                            // failure only as m_bInitialized staying false.
                            this.m_client.Shutdown();
                               
                            throw new Exception("Connection to Service Failed.:Description.." +
                                                result.ToString());
                        }

                        if (m_objLogger != null) 
                            m_objLogger.Trace("Connect To Service Successfully");

                        // IsSensorConnected asks the service for the number of attached sensors,
                        // or reports true while a transaction runs. With no sensor, the method
                        // ends with m_bInitialized still false while the client stays connected.
                        if (this.IsSensorConnected())
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("Sensor is connected");
                            try
                            {
                                // InitSensor fills the static sensor fields from the first
                                // descriptor; an exception from it counts as an inaccessible
                                // sensor.
                                m_sensorAccessibility = InitSensor();
                            }
                            catch (Exception e)
                            {
                                m_sensorAccessibility = false;
                                if (m_objLogger != null)
                                    m_objLogger.Trace("Exit InitSensor(), Exception: " + e.Message);
                            }
                            // Initialized therefore means the sensor is accessible, not merely
                            // that the service connection succeeded.
                            m_bInitialized = m_sensorAccessibility;
                        }
                    }
                    else
                    {
                        throw new Exception("Cannot Initialize System which is explicitly Uninitilized..");
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in Initialize(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting Initialize()");
            }
        }

        /// <summary>
        /// Releases the client after a full initialisation so that a later Initialize can start it
        /// again.
        /// </summary>
        public void UnInitialize()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering UnInitialize()");

                // Shuts down only a client that Initialize fully brought up, then clears the flag
                // so the next Initialize goes through Startup and ConnectToService again.
                if (m_bInitialized)
                {
                    if (m_objLogger != null) 
                        m_objLogger.Trace("Releasing the sensor connection");
                    this.m_client.Shutdown();
                    m_bInitialized = false;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in UnInitialize(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting UnInitialize()");
            }
        }

        public void WBFInitializeSystem()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering WBFInitializeSystem()");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in WBFInitializeSystem(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting WBFInitializeSystem()");
            }
        }

        public void WBFCloseSystem()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering WBFCloseSystem()");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in WBFCloseSystem(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting WBFCloseSystem()");
            }
        }

 #endregion

 #region transaction

        /// <summary>
        /// Creates no transaction object. When nothing is running it only rebinds m_Dispatcher to
        /// the calling thread, so raw sensor events that FireTransactionEvent forwards afterwards
        /// are delivered on this caller's dispatcher.
        /// </summary>
        public void StartNullTransaction()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering StartNullTransaction()");

                // CAbstractTransaction.InProgress is static, so a transaction started through any
                // instance counts here.
                if (!CAbstractTransaction.InProgress)
                {
                    m_Dispatcher = Dispatcher.CurrentDispatcher;

                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Current Thread ID in StartNullTransaction(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_objLogger.Trace("Current Thread Aprtment State in StartNullTransaction(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                        if (m_Dispatcher != null)
                        {
                            m_objLogger.Trace("Dispatcher Thread ID in StartNullTransaction(): " + this.m_Dispatcher.Thread.ManagedThreadId);
                            m_objLogger.Trace("Dispatcher Thread Aprtment State in StartNullTransaction(): " + this.m_Dispatcher.Thread.GetApartmentState().ToString());
                        }
                        else
                            m_objLogger.Trace("Dispatcher Thread in StartNullTransaction() is Dead");
                    }
                }
                else
                {
                    if (m_objLogger != null) 
                        m_objLogger.Error("A Trasnaction is already in progress");
                    // This exception, like the InvalidOperationExceptions thrown in the Start and
                    // Abort methods below, is caught by the same method's handler and only logged;
                    // callers have to query IsTransactionInProgress rather than expect an
                    // exception.
                    throw new InvalidOperationException("A Transaction is already in progress");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in StartNullTransaction(): " + ex.Message);
            }
            finally
            {
                 if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting StartNullTransaction()");
            }
        }

        /// <summary>
        /// Starts an enrollment of one finger for a Windows account: it builds the UTF-16 identity
        /// and credential arrays, wraps them with the client and finger index into
        /// CEnrollmentTransactionData, and runs a new CEnrollmentTransaction seeded with the
        /// templates already known to the caller.
        /// </summary>
        public void StartEnrollTransaction(eFingerType fingerType,
                                string userName,
                                string userDomain,
                                string password,
                                List<FingerTemplate> templateList)
        {
            try
            {
                
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering StartEnrollTransaction()");

                // Requires a completed Initialize and no running transaction; both refusals are
                // thrown and then caught and logged by this method.
                if (m_bInitialized)
                {
                    if (!CAbstractTransaction.InProgress)
                    {
                        // Recaptures the caller's dispatcher so the enrollment's results are
                        // marshalled back to the thread that started it.
                        m_Dispatcher = Dispatcher.CurrentDispatcher;
                        m_objTransaction = new CEnrollmentTransaction(templateList);
                        // TransactionHandler removes this subscription when the first result
                        // arrives and re-adds it only for a duplicate-enrollment result, so each
                        // enrollment normally reports one result.
                        m_objTransaction.TransactionEvent += new TransactionDelegate(TransactionHandler);
                       
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("Current Thread ID in StartEnrollTransaction(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                            m_objLogger.Trace("Current Thread Aprtment State in StartEnrollTransaction(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                            if (m_Dispatcher != null)
                            {
                                m_objLogger.Trace("Dispatcher Thread ID in StartEnrollTransaction(): " + this.m_Dispatcher.Thread.ManagedThreadId);
                                m_objLogger.Trace("Dispatcher Thread Aprtment State in StartEnrollTransaction(): " + this.m_Dispatcher.Thread.GetApartmentState().ToString());
                            }
                            else
                                m_objLogger.Trace("Dispatcher Thread in StartEnrollTransaction() is Dead");
                        }

                        // The user ID is the UTF-16 text of user name, a backslash, the domain and
                        // a terminating NUL. Example: user 'ann' in domain 'HQ' gives 'ann\HQ'
                        // plus NUL, 7 characters or 14 bytes. The separate name, domain and
                        // password arrays carry no terminator.
                        Byte[] userID = Encoding.Unicode.GetBytes(userName + "\\" + userDomain + '\0');
                        Byte[] winUsername = Encoding.Unicode.GetBytes(userName);
                        Byte[] winDomain = Encoding.Unicode.GetBytes(userDomain);
                        Byte[] winPassword = Encoding.Unicode.GetBytes(password);

                        // FingerTemplate maps the finger type used by callers onto the client
                        // library's finger index.
                        Lib.eFingerIndex fingerIdex = FingerTemplate.GetFingerIndex(fingerType);
                        CEnrollmentTransactionData objTransactionData = new CEnrollmentTransactionData(m_client, fingerIdex, userID, winUsername, winDomain, winPassword);
                        // Enrollment uses a fixed priority of 40, asks for the mutex, and passes
                        // the literal 'Unused' for key and IV.
                        m_objTransaction.StartTransaction(objTransactionData, 40, true, "Unused", "Unused");
                    }
                    else
                    {
                        if (m_objLogger != null) 
                            m_objLogger.Error("A Trasnaction is already in progress");
                        throw new InvalidOperationException("A Transaction is already in progress");
                    }
                }
                else
                {
                    if (m_objLogger != null) 
                        m_objLogger.Error("Cannot Start Enrollment; OAE is not Initialized");
                    throw new InvalidOperationException("Cannot Start Enrollment; OAE is not Initialized");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in StartEnrollTransaction(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting StartEnrollTransaction()");
            }
        }

        /// <summary>
        /// Starts an authentication against the given templates, passing the caller's priority,
        /// mutex flag, key and IV unchanged to a new CAuthenticationTransaction.
        /// </summary>
        public void StartAuthenticationTransaction(List<FingerTemplate> templateList, uint ucPriority, Boolean bIsNeedAcquireMutex, string strKey, string strIV)
        {
            try
            {
               
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering StartAuthenticationTransaction()");

                if (m_bInitialized)
                {
                    if (!CAbstractTransaction.InProgress)
                    {
                        // Recaptures the caller's dispatcher so the authentication result reaches
                        // the thread that started it.
                        m_Dispatcher = Dispatcher.CurrentDispatcher;
                        m_objTransaction = new CAuthenticationTransaction();
                        m_objTransaction.TransactionEvent += new TransactionDelegate(TransactionHandler);

                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("Current Thread ID in StartAuthenticationTransaction(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                            m_objLogger.Trace("Current Thread Aprtment State in StartAuthenticationTransaction(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                            if (m_Dispatcher != null)
                            {
                                m_objLogger.Trace("Dispatcher Thread ID in StartAuthenticationTransaction(): " + this.m_Dispatcher.Thread.ManagedThreadId);
                                m_objLogger.Trace("Dispatcher Thread Aprtment State in StartAuthenticationTransaction(): " + this.m_Dispatcher.Thread.GetApartmentState().ToString());
                            }
                            else
                                m_objLogger.Trace("Dispatcher Thread in StartAuthenticationTransaction() is Dead");
                        }

                        // The caller's templates are converted to the library's list type before
                        // they go into the transaction data together with the client.
                        Lib.AFSSTemplateList templates = FingerTemplate.GetAFSSTemplateList(templateList);
                        CAuthenticationTransactionData objTransactionData = new CAuthenticationTransactionData(m_client, templates);
                        m_objTransaction.StartTransaction(objTransactionData, ucPriority, bIsNeedAcquireMutex, strKey, strIV);

                      
                    }
                    else
                    {
                        if (m_objLogger != null) 
                            m_objLogger.Error("A Trasnaction is already in progress");
                        throw new InvalidOperationException("A Transaction is already in progress");
                    }
                }
                else
                {
                    if (m_objLogger != null) 
                        m_objLogger.Error("Cannot Start Authentication; OAE is not Initialized");
                    throw new InvalidOperationException("Cannot Start Authentication; OAE is not Initialized");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in StartAuthenticationTransaction(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting StartAuthenticationTransaction()");
            }
        }

        public void RegisterSensorEventMonitor(string strUserName, string strDomainName)
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering RegisterSensorEventMonitor()");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in RegisterSensorEventMonitor(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting RegisterSensorEventMonitor()");
            }
        }

        public void UnregisterSensorEventMonitor()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering UnregisterSensorEventMonitor()");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in UnregisterSensorEventMonitor(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting UnregisterSensorEventMonitor()");
            }
        }

         /// <summary>
        /// Set FUS status.
        /// </summary>
        /// <param name="bStatus">true for on;false for off.</param>
        public void SetFUSStatus(bool bStatus)
        {
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering SetFUSStatus()");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in SetFUSStatus(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting SetFUSStatus()");
            }
           
        }

        /// <summary>
        /// Only decides whether FireTransactionEvent forwards anything to OAEUpdates; running
        /// transactions continue, and SensorStatusUpdates subscribers are still notified while it
        /// is false.
        /// </summary>
        public void SetSensorTransactionEventStatus(bool isHandleTransactionEvent)
        {
            m_bHandleTransactionEvent = isHandleTransactionEvent;
        }

        /// <summary>
        /// Stops whichever transaction is running by asking the transaction object itself, in
        /// contrast to the two specific abort methods below, which cancel the client request
        /// directly.
        /// </summary>
        public void AbortTransaction()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering AbortTransaction()");

                // Relies on the static InProgress flag; the object stopped below is
                // m_objTransaction, the one created by the most recent Start call on this
                // instance.
                if (CAbstractTransaction.InProgress)
                {
                     if (m_objLogger != null)
                     {
                         m_objLogger.Trace("Current Thread ID in AbortTransaction(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                         m_objLogger.Trace("Current Thread Aprtment State in AbortTransaction(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                         try
                         {
                             if (m_Dispatcher != null)
                             {
                                 m_objLogger.Trace("Dispatcher Thread ID in AbortTransaction(): " + this.m_Dispatcher.Thread.ManagedThreadId);
                                 m_objLogger.Trace("Dispatcher Thread Aprtment State in AbortTransaction(): " + this.m_Dispatcher.Thread.GetApartmentState().ToString());
                             }
                             else
                                 m_objLogger.Trace("Dispatcher Thread in AbortTransaction() is Dead");
                         }
                         catch (Exception ex)
                         {
                             m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                         }
                     }
                    
                    this.m_objTransaction.StopTransaction();

                    if (m_objLogger != null)
                        m_objLogger.Trace("Successfully Stopped Transaction");

                }
                else
                {
                    if (m_objLogger != null) 
                        m_objLogger.Error("No transaction in progress");
                    throw new InvalidOperationException("No transaction in progress");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in AbortTransaction(): " + ex.Message);
            }

            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting AbortTransaction()");
            }
        }

        public void AbortAuthenticationTransaction()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering AbortAuthenticationTransaction()");

                // Valid only while an authentication runs; cancellation goes to the client's
                // current request rather than through the transaction object.
                if (CAbstractTransaction.InAuthenticationProgress)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Current Thread ID in AbortAuthenticationTransaction(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_objLogger.Trace("Current Thread Aprtment State in AbortAuthenticationTransaction(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                        try
                        {
                            if (m_Dispatcher != null)
                            {
                                m_objLogger.Trace("Dispatcher Thread ID in AbortAuthenticationTransaction(): " + this.m_Dispatcher.Thread.ManagedThreadId);
                                m_objLogger.Trace("Dispatcher Thread Aprtment State in AbortAuthenticationTransaction(): " + this.m_Dispatcher.Thread.GetApartmentState().ToString());
                            }
                            else
                                m_objLogger.Trace("Dispatcher Thread in AbortAuthenticationTransaction() is Dead");
                        }
                        catch (Exception ex)
                        {
                            m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                        }
                    }

                    // CancelCurrentRequest cancels whatever request the client has running; the
                    // InAuthenticationProgress check above is what limits it to authentication.
                    m_client.CancelCurrentRequest();

                    if (m_objLogger != null)
                        m_objLogger.Trace("Successfully Stopped Authentication Transaction");

                }
                else
                {
                    if (m_objLogger != null)
                        m_objLogger.Error("No transaction in progress");
                    throw new InvalidOperationException("No transaction in progress");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in AbortAuthenticationTransaction(): " + ex.Message);
            }

            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting AbortAuthenticationTransaction()");
            }
        }

        public void AbortEnrollmentTransaction()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering AbortEnrollmentTransaction()");

                // Valid only while an enrollment runs, checked through the static
                // InEnrollmentProgress flag.
                if (CAbstractTransaction.InEnrollmentProgress)
                {

                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Current Thread ID in AbortEnrollmentTransaction(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_objLogger.Trace("Current Thread Aprtment State in AbortEnrollmentTransaction(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                        try
                        {
                            if (m_Dispatcher != null)
                            {
                                m_objLogger.Trace("Dispatcher Thread ID in AbortEnrollmentTransaction(): " + this.m_Dispatcher.Thread.ManagedThreadId);
                                m_objLogger.Trace("Dispatcher Thread Aprtment State in AbortEnrollmentTransaction(): " + this.m_Dispatcher.Thread.GetApartmentState().ToString());
                            }
                            else
                                m_objLogger.Trace("Dispatcher Thread in AbortEnrollmentTransaction() is Dead");
                        }
                        catch (Exception ex)
                        {
                            m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                        }
                    }
                    // Cancels the client's current request; the enrollment check above is what
                    // ties this call to enrollment.
                    m_client.CancelCurrentRequest();

                    if (m_objLogger != null)
                        m_objLogger.Trace("Successfully Stopped Enrollment Transaction");
                }
                else
                {
                    if (m_objLogger != null)
                        m_objLogger.Error("No transaction in progress");
                    throw new InvalidOperationException("No transaction in progress");
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in AbortEnrollmentTransaction(): " + ex.Message);
            }

            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting AbortEnrollmentTransaction()");
            }
        }

        /// <summary>
        /// This and the two checks below read static flags of CAbstractTransaction, so they report
        /// transactions started through any COAE instance, not just this one.
        /// </summary>
        public bool IsTransactionInProgress()
        {
            return CAbstractTransaction.InProgress;
        }

        public bool IsAuthenticationInProgress()
        {
            return CAbstractTransaction.InAuthenticationProgress;
        }

        public bool IsEnrollmentInProgress()
        {
            return CAbstractTransaction.InEnrollmentProgress;
        }

        /// <summary>
        /// Reports whether the service sees at least one sensor, without touching m_bInitialized.
        /// </summary>
        public bool IsSensorConnected()
        {
            bool bResult = false;
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering IsSensorConnected()");

                // While a transaction runs, the service is not queried and the sensor is assumed
                // present, so the result is true.
                if (!CAbstractTransaction.InProgress)
                {
                    Lib.AFSSStatus objStatus;
                    Lib.AT_RESULT result = this.m_client.GetAFSSStatus(out objStatus);

                    if (m_objLogger != null) 
                        m_objLogger.Trace("GetAFSSStatus() return "+result);

                    if (result == Lib.AT_RESULT.OK)
                    {
                        // Connected means the service call returned OK with at least one sensor;
                        // OK with a count of 0 gives false.
                        if (objStatus.NumConnectedSensors > 0)
                        {
                            bResult = true;
                        }
                        else
                        {
                            if (m_objLogger != null) 
                                m_objLogger.Trace("sensor not connected");
                            bResult = false;
                        }
                    }
                    else
                    {
                        if (m_objLogger != null) 
                            m_objLogger.Trace("result = false ");
                        bResult = false;
                    }
                }
                else
                {
                    if (m_objLogger != null) 
                        m_objLogger.Error("A Trasnaction is already in progress");
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in IsSensorConnected(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting IsSensorConnected()");
            }
            // An exception leaves the initial false.
            return bResult;
        }

        /// <summary>
        /// Tells whether a template already appears in a list: 1 for a duplicate, 0 otherwise,
        /// first by the client's biometric comparison and then by user and finger.
        /// </summary>
        public int IsFingerTemplateDuplicatedAgainstList(FingerTemplate template, List<FingerTemplate> listTemplate)
        {
            // Null arguments and an empty list count as no duplicate without calling the client.
            if (listTemplate is null || template is null)
                return 0;
            if (listTemplate.Count == 0)
            {
                return 0;
            }

            Lib.AFSSTemplate duplicatedTemplate = null;
            // A library match counts only if the returned template has a non-empty UserID and a
            // non-zero TemplateType; a failed call or an empty returned template falls through to
            // the comparison below.
            if (m_client.ReqDuplicateTemplateCheckOnList(FingerTemplate.GetAFSSTemplate(template), out duplicatedTemplate, FingerTemplate.GetAFSSTemplateList(listTemplate)) == Lib.AT_RESULT.OK
                && duplicatedTemplate.UserID.Length != 0
                && duplicatedTemplate.TemplateType != 0)
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Duplicated finger is " + duplicatedTemplate.FingerIndex);
                return 1;
            }
            // An entry with the same UserID and FingerType is also a duplicate, whatever the
            // biometric comparison said. Example: re-importing finger X of user U finds the stored
            // X of U here even if the library reported no match.
            foreach (FingerTemplate singleTemplate in listTemplate)
            {
                if (singleTemplate.UserID == template.UserID && singleTemplate.FingerType == template.FingerType)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("Duplicated finger is " + template.FingerType);
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Produces an encrypted template backup on secure sensors and returns 1 on success, 0 on a
        /// library failure. On non-secure sensors it returns 1 with null data and does nothing
        /// else.
        /// </summary>
        public int ExportFingerprintData(string rcOwnerPassPhrase, string rcBackupPassPhrase, string rcSensorSN, out Byte[] rBackupData, Byte[] pUserID, bool bIsSecurity)
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering ExportFingerprintData()");

                // A secure export needs a successful Initialize; the InvalidOperationException
                // thrown otherwise is not caught in this method, only the finally runs, so it
                // reaches the caller.
                if (bIsSecurity == true)
                {
                    if (m_bInitialized)
                    {
                        Lib.AT_RESULT objResult;
                        
                        // The client builds the backup from the owner and backup pass phrases and
                        // the sensor serial number, with pUserID passed along.
                        objResult = m_client.ReqTemplateBackupMigrating(rcOwnerPassPhrase, rcBackupPassPhrase, rcSensorSN, out rBackupData, pUserID);
                        
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("result = " + objResult.ToString());
                            if (pUserID != null)
                                m_objLogger.Trace("pUserID = " + Encoding.Unicode.GetString(pUserID));
                            m_objLogger.Trace("strBackupData.Length = " + rBackupData.Length);
                        }

                        // Any library failure returns 0 and nulls the output, so callers never
                        // receive a partial backup.
                        if (objResult != Lib.AT_RESULT.OK)
                        {
                            rBackupData = null;
                            return 0;
                        }
                    }
                    else
                    {
                        if (m_objLogger != null) 
                            m_objLogger.Error("Can not import fingerprint data; OAE is not Initialized");
                        throw new InvalidOperationException("Cannot export fingerprint data; OAE is not Initialized");
                    }
                }
                else
                {
                    rBackupData = null;
                    return 1;
                }
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting ExportFingerprintData()");
            }
            // Reached after a successful secure export, with rBackupData holding the client's
            // backup bytes.
            return 1;
        }

        /// <summary>
        /// Restores a backup onto a secure sensor, inserting only the templates not already stored.
        /// It returns 1 for non-secure sensors, 0 on any library failure, 6 when some restored
        /// templates were skipped as present, and 1 otherwise; without Initialize it throws
        /// InvalidOperationException, which only the finally sees.
        /// </summary>
        public int ImportFingerprintData(string rcOwnerPassPhrase, string rcBackupPassPhrase, string rcSensorSN, Byte[] rBackupData, Byte[] pUserID, bool bIsSecurity)
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering ImportFingerprintData()");
                // Non-secure sensors return 1 without touching the data.
                if (bIsSecurity == true)
                {
                    if (m_bInitialized)
                    {
                        Lib.AFSSTemplateList rTemplateList = null;

                        m_objLogger.Trace("strBackupData.Length = " + rBackupData.Length);
                        // Decrypts the backup into a template list; a failure returns 0 before
                        // anything is written to the sensor.
                        Lib.AT_RESULT objResult = m_client.ReqTemplateRestoreMigrating(rcOwnerPassPhrase, rcBackupPassPhrase, rcSensorSN, rBackupData, out rTemplateList, pUserID);
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("result = " + objResult.ToString());
                            if (pUserID != null)
                                m_objLogger.Trace("pUserID = " + Encoding.Unicode.GetString(pUserID));
                            m_objLogger.Trace("rTemplateList.Count = " + rTemplateList.Count);
                        }
                        if (objResult != Lib.AT_RESULT.OK)
                            return 0;
        		
                        // Insert not duplicated restored templarte to encrypted flash

                        // Skip templates already on the flash, so that inserting them does not fail
                        Lib.AFSSTemplateList rTemplateListInsert = new Lib.AFSSTemplateList();
                        Lib.AFSSTemplateList rTemplateListFlash = null;
                        // Reads the templates already stored on the sensor so each restored
                        // template can be compared against them.
                        m_client.GetSensorTemplates(out rTemplateListFlash);
                        m_objLogger.Trace("templates cont in sensor flash is " + rTemplateListFlash.Count.ToString());
                        Lib.AFSSTemplate duplicatedTemplate = null;
                        int iReturnCode = 0;
                        // Each restored template is checked against the stored ones: a library
                        // match with a non-empty UserID and non-zero TemplateType, or else an
                        // exact UserID and finger-index match, marks it present and sets the code
                        // 6. A template whose check call does not return OK is neither inserted
                        // nor flagged.
                        foreach (Lib.AFSSTemplate temp in rTemplateList)
                        {
                            bool bFoundSameTemplate = false;
                            if (m_client.ReqDuplicateTemplateCheckOnList(temp, out duplicatedTemplate, rTemplateListFlash) == Lib.AT_RESULT.OK)
                            {
                                if (duplicatedTemplate.UserID.Length != 0
                                     && duplicatedTemplate.TemplateType != 0)
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("Duplicated finger is " + duplicatedTemplate.FingerIndex);
                                    bFoundSameTemplate = true;
                                    iReturnCode = 6;
                                }
                                else
                                {
                                    foreach (Lib.AFSSTemplate temp_1 in rTemplateListFlash)
                                    {
                                        // User IDs are compared as decoded UTF-16 strings, so
                                        // every character, including any trailing NUL, must match
                                        // on both sides.
                                        if (Encoding.Unicode.GetString(temp_1.UserID) == Encoding.Unicode.GetString(temp.UserID) && temp_1.FingerIndex == temp.FingerIndex)
                                        {
                                            if (m_objLogger != null)
                                                m_objLogger.Trace("Duplicated finger is " + duplicatedTemplate.FingerIndex);
                                            bFoundSameTemplate = true;
                                            iReturnCode = 6;
                                        }
                                    }
                                }
                                if (!bFoundSameTemplate)
                                {
                                    rTemplateListInsert.Add(temp);
                                }
                            }

                        }
                        if (m_objLogger != null)
                            m_objLogger.Trace("template to be insert " + rTemplateListInsert.Count.ToString());
                        // The remaining templates are inserted in one call with the owner pass
                        // phrase; a failure returns 0. Example: of 3 restored templates 1 is
                        // present, so 2 are inserted and the result is 6. With nothing left to
                        // insert, control reaches the final return of 1.
                        if (rTemplateListInsert.Count > 0)
                        {

                            objResult = m_client.ReqTemplateInsertWithPassPhrase(rcOwnerPassPhrase, ref rTemplateListInsert);
                            if (m_objLogger != null) m_objLogger.Trace("ReqTemplateInsertWithPassPhrase result is " + objResult.ToString());
                            if (objResult != Lib.AT_RESULT.OK)
                                return 0;

                            if (6 == iReturnCode)
                                return iReturnCode;
                            return 1;
                        }
                    }
                    else
                    {
                        if (m_objLogger != null) 
                            m_objLogger.Error("Can not import fingerprint data; OAE is not Initialized");
                        throw new InvalidOperationException("Cannot import fingerprint data; OAE is not Initialized");
                    }
                }
                else
                {
                    return 1;
                }
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting ImportFingerprintData()");
            }
            // Reached when no template was left to insert.
            return 1;	
        }

        public int ImportFingerprintDataToFlash(List<FingerTemplate> m_TemplateList, string strUsername, string strDomain, string password)
        {


            // Holds the encrypted credential blob of the template currently being inserted; reused
            // for each template.
            byte[] cipherText = null;

            int iRet = 0;

            try
            {
                if (m_objLogger != null) m_objLogger.Trace("Entering ImportFingerprintData()");

                // Non-secure import: templates go into the legacy PBA slots of the sensor named
                // m_SensorName, each paired with an encrypted credential blob carrying the Windows
                // account and password, and the method returns 1, 6 when some were skipped as
                // present, or 0 on any failure.
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA); ;
                int authIndex = 0;

                CSensorBlobData objData;


                Lib.AT_RESULT objResult;

                uint ucPbaguiVersion;
                int templateCount, maximumTemplateCount, authIndex2;
                bool PBAState = false, SSOState = false;

                bool bDuplicated = false;
                Lib.AFSSTemplateList rTemplateListFlash = new Lib.AFSSTemplateList();

                // The status call must return OK with a slot count from 0 to 20; anything else
                // returns 0. Zero slots is accepted, so an empty store can take its first
                // templates.
                objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex2, out PBAState, out SSOState);

                if (objResult == Lib.AT_RESULT.OK)
                {
                    if (templateCount >= 0 && templateCount <= 20)
                    {
                        int iIndex;
                        // Loads every existing slot into rTemplateListFlash; one failed read ends
                        // the import with 0 before anything is written.
                        for (iIndex = 0; iIndex < templateCount; iIndex++)
                        {
                            Lib.AFSSTemplate template;
                            Lib.AT_RESULT objResultTemp;
                            objResultTemp = pba.RetrievePBATemplate(m_SensorName, (int)iIndex, out template);
                            if (objResultTemp == Lib.AT_RESULT.OK)
                            {
                                rTemplateListFlash.Add(template);
                            }
                            else
                            {
                                return 0;
                            }
                        }


                        foreach (FingerTemplate indexTemplate in m_TemplateList)
                        {
                            // The credential blob for this template holds the account name,
                            // domain, password, the template's user ID and its finger index.
                            objData = new CSensorBlobData();
                            objData.m_Username = strUsername;
                            objData.m_Domainname = strDomain;
                            objData.m_Password = password;
                            objData.m_UserID = indexTemplate.UserID;
                            objData.m_FingerIndex = FingerTemplate.GetFingerIndex(indexTemplate.FingerType);

                            MemoryStream memoryStream = new MemoryStream();
                            BinaryFormatter formatter = new BinaryFormatter();

                            // BinaryFormatter turns the blob into bytes; GetBuffer then hands over
                            // the stream's internal array, whose length is the stream's capacity
                            // rather than its Length.
                            formatter.Serialize(memoryStream, objData);

                            int nSize = (int)memoryStream.Length;

                            byte[] bs = new byte[nSize];

                            bs = memoryStream.GetBuffer();

                            memoryStream.Close();
                            memoryStream.Dispose();

                            Byte[] m_pBioData = indexTemplate.TemplateData;
                            // The template's user ID is encoded as UTF-8 here, and the comparison
                            // below decodes the stored IDs as UTF-8 as well.
                            Byte[] m_UserID = Encoding.UTF8.GetBytes(indexTemplate.UserID);
                            Lib.eFingerIndex m_fingerindex = FingerTemplate.GetFingerIndex(indexTemplate.FingerType);
                            uint m_TemplateType = (uint)indexTemplate.TemplateType;


                            Lib.AFSSTemplate m_AFSSTemplate = new Lib.AFSSTemplate(m_pBioData, m_UserID, m_fingerindex, m_TemplateType);


                            bDuplicated = false;

                            Lib.AFSSTemplate duplicatedTemplate = null;
                            // Same two-step duplicate test as in ImportFingerprintData. A
                            // duplicate sets the result to 6 but does not stop the remaining
                            // templates; a template whose check call fails is skipped without any
                            // mark.
                            if (m_client.ReqDuplicateTemplateCheckOnList(m_AFSSTemplate, out duplicatedTemplate, rTemplateListFlash) == Lib.AT_RESULT.OK)
                            {
                                if (duplicatedTemplate.UserID.Length != 0
                                 && duplicatedTemplate.TemplateType != 0)
                                {
                                    if (m_objLogger != null) 
                                        m_objLogger.Trace("Duplicated finger is " + duplicatedTemplate.FingerIndex);
                                    iRet = 6;

                                    bDuplicated = true;
                                }
                                else
                                {

                                    m_objLogger.Trace("m_AFSSTemplate " + m_AFSSTemplate.FingerIndex + " m_AFSSTemplate.UserID = " + Encoding.UTF8.GetString(m_AFSSTemplate.UserID));
                                    foreach (Lib.AFSSTemplate temp in rTemplateListFlash)
                                    {
                                        m_objLogger.Trace("temp " + temp.FingerIndex + " temp.UserID = " + Encoding.UTF8.GetString(temp.UserID));

                                        if (Encoding.UTF8.GetString(temp.UserID).Equals(Encoding.UTF8.GetString(m_AFSSTemplate.UserID)) && temp.FingerIndex == m_AFSSTemplate.FingerIndex)
                                        {
                                            if (m_objLogger != null)
                                                m_objLogger.Trace("Duplicated finger is " + temp.FingerIndex);
                                            iRet = 6;
                                            bDuplicated = true;
                                            break;
                                        }

                                    }
                                    if (bDuplicated == false)
                                    {
                                    
                                        // The blob is AES-encrypted with the key and IV whose
                                        // paths GetPrivateKey returns for CERT_OAE;
                                        // GetPasswordFromBlob and UpdatePassword decrypt with the
                                        // same pair.
                                        CAesEncrypt aes = new CAesEncrypt();

                                        string keyPath = "";
                                        string iVectorPath = "";
                                        aes.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_OAE, ref keyPath, ref iVectorPath);
                                        if (aes.EncryptByteToByte(bs, keyPath, iVectorPath, out cipherText))
                                        {
                                            // On success the new template joins
                                            // rTemplateListFlash, so later templates of the same
                                            // batch are checked against it too. A failed
                                            // encryption or insert returns 0 while the templates
                                            // inserted before it stay on the sensor.
                                            objResult = pba.InsertPBATemplate(m_SensorName, m_AFSSTemplate, cipherText, out authIndex);
                                            if (objResult != Lib.AT_RESULT.OK)
                                                return 0;
                                            else
                                                rTemplateListFlash.Add(m_AFSSTemplate);
                                        }
                                        else
                                            return 0;

                                        
                                    }
                                }
                            }
                        }
                    }
                    else
                        return 0;
                }
                else
                    return 0;
            }
            catch (Exception ex)
            {
                // Any exception, including one from serialization or encryption, makes the result
                // 0.
                if (m_objLogger != null)
                    m_objLogger.Trace(ex.ToString());
                return 0;
            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting ImportFingerprintData()");
            }
            // 6 reports that at least one template was skipped as already present; otherwise a
            // completed run returns 1.
            if (iRet == 6)
                return iRet;
            iRet = 1;
            return iRet;
        }

        public bool GetSensorType()
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering GetSensorType()");

                throw new NotImplementedException("Method Not Implemented");
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting GetSensorType()");
            }
        }

        /// <summary>
        /// Returns true whenever it does not throw; the outputs carry the state left by the last
        /// Initialize.
        /// </summary>
        public bool GetSensorProperty(out bool isSecureSensor, out bool isSensorAccessibility)
        {
            bool result = false;
            try
            {
                isSecureSensor = false;
                isSensorAccessibility = false;
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering IsSecureSensor()");
                // Initialize catches its own failures, so this call only tries to bring the sensor
                // up before the fields are read.
                if (!m_bInitialized)
                    Initialize();
                isSensorAccessibility = m_sensorAccessibility;
                isSecureSensor = m_IsSensorSecurity;
                result = true;
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting IsSecureSensor()");
            }
            return result;
        }

        /// <summary>
        /// Returns the static corrupt-store flag after an initialisation attempt; it stays false
        /// for sensors whose product ID InitSensor does not check.
        /// </summary>
        public bool GetSensorFlashStatus()
        {
            bool ret = false;
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Entering GetSensorFlashStatus()");
                if (!m_bInitialized)
                    Initialize();
                ret = b_SensorFlashCorrupt;
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetSensorFlashStatus()");
            }
            return ret;
        }

        /// <summary>
        /// Returns the static product ID, which stays 0 until InitSensor succeeds.
        /// </summary>
        public int GetSensorID()
        {
            
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering GetSensorID()");

                if (!m_bInitialized)
                Initialize();               
                return m_SensorProductID;

            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting GetSensorID()");
            }
        }

        public string GetPassPhrase()
        {
            // Returns the stored owner pass phrase, the empty string until it is assigned.
            return m_ownerPassPhrase;
        }

        public string GetSensorSerialNumber()
        {
            return m_sensorSerialNumber;
        }

        /// <summary>
        /// Looks up the stored password of a Windows account in the PBA credential blobs; false
        /// with an empty password when no blob matches or anything fails.
        /// </summary>
        public bool GetPasswordFromBlobData(string strUserName, string strDomainName, out string strPassword)
        {
            bool result = false;
            try
            {
                // Builds the ID 'user\domain' with a trailing NUL that GetPasswordFromBlob
                // compares against each blob's m_UserID. Example: 'ann' and 'HQ' give 'ann\HQ'
                // followed by NUL.
                string strUserId = strUserName + "\\" + strDomainName + '\0';
                CSensorBlobData pBlob;
                if (GetPasswordFromBlob(strUserId, out pBlob))
                {
                    strPassword = pBlob.m_Password;
                    result = true;
                }
                else
                {
                    //no password store in blob 
                    strPassword = string.Empty;
                    result = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the status call that GetPasswordFromBlob makes
                // outside its own try, yields false and an empty password.
                if (m_objLogger != null)
                    m_objLogger.Trace(ex.ToString());
                strPassword = string.Empty;
                result = false;
            }
            
            return result;
        }

        /// <summary>
        /// Walks the PBA slots, decrypting and deserializing each credential blob until one's
        /// m_UserID equals strUserID, and copies that blob's fields into the output.
        /// </summary>
        public bool GetPasswordFromBlob(string strUserID, out CSensorBlobData m_SensorBlob)
        {
            bool result = false;
            // The output starts as a fresh object, so callers receive a non-null blob even when
            // the lookup fails.
            m_SensorBlob = new CSensorBlobData();
            Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA); ;
            uint ucPbaguiVersion;
            int templateCount, maximumTemplateCount, authIndex;
            bool PBAState = false, SSOState = false;
            if (m_objLogger != null)
                m_objLogger.Trace("bef GetPBAStatus()");
            // This status call sits before the try, so an exception from it or from
            // GetExtensionInterface propagates to the caller.
            Lib.AT_RESULT objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);

            try
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Trace("after GetPBAStatus() in GetPasswordFromBlob");
                    m_objLogger.Trace(maximumTemplateCount);
                    m_objLogger.Trace(objResult);
                }
                if (objResult == Lib.AT_RESULT.OK)
                {
                    // Slots are searched only for a count of 1 to 20; zero slots leaves the result
                    // false with the fresh blob.
                    if (templateCount > 0 && templateCount <= 20)
                    {
                        // Decrypt Blob to find the correct password.
                        for (int nIndex = 0; nIndex < templateCount; nIndex++)
                        {
                            byte[] ppEncryptedCredentials;

                            // Reads the encrypted credential blob stored beside the template in
                            // this slot.
                            objResult = pba.RetrievePBACredentialBlob(m_SensorName, nIndex, out ppEncryptedCredentials);

                            if (objResult == Lib.AT_RESULT.OK)
                            {
                                // Decrypt credential blob
                                CAesEncrypt objAesDecrypt = new CAesEncrypt();
                                string strKeyPath = "";
                                string strIVPath = "";
                                objAesDecrypt.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_OAE, ref strKeyPath, ref strIVPath);

                                Byte[] ppDecryptedCredentials = null;

                                if (objAesDecrypt.DecryptByteFromByte(ppEncryptedCredentials, strKeyPath, strIVPath, out ppDecryptedCredentials))
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("aft RetrievePBACredentialBlob() return " + objResult);

                                    MemoryStream memoryStreamTemp = new MemoryStream(ppDecryptedCredentials);

                                    if (memoryStreamTemp != null)
                                    {
                                        BinaryFormatter formatterTemp = new BinaryFormatter();

                                        if (m_objLogger != null)
                                            m_objLogger.Trace("MemoryStreamTemp != null");

                                        CSensorBlobData objSensorBlobDataTemp = (CSensorBlobData)formatterTemp.Deserialize(memoryStreamTemp);

                                        if (m_objLogger != null)
                                            m_objLogger.Trace("bef CompareTo = ");

                                        // string.CompareTo is a culture-sensitive, case-sensitive
                                        // comparison, and 0 means equal; the first matching slot
                                        // wins and the loop stops.
                                        if (objSensorBlobDataTemp.m_UserID.CompareTo(strUserID) == 0)
                                        {
                                            if (m_objLogger != null)
                                                m_objLogger.Trace("aft CompareTo() return  0");
                                            m_SensorBlob.m_Password = objSensorBlobDataTemp.m_Password;
                                            m_SensorBlob.m_UserID = objSensorBlobDataTemp.m_UserID;
                                            m_SensorBlob.m_Username = objSensorBlobDataTemp.m_Username;
                                            m_SensorBlob.m_Domainname = objSensorBlobDataTemp.m_Domainname;
                                            m_SensorBlob.m_FingerIndex = objSensorBlobDataTemp.m_FingerIndex;

                                            if (m_objLogger != null)
                                                m_objLogger.Trace("userID = " + objSensorBlobDataTemp.m_UserID);

                                            memoryStreamTemp.Close();
                                            memoryStreamTemp.Dispose();

                                            result = true;
                                            break;
                                        }
                                        else
                                        {
                                            if (m_objLogger != null)
                                                m_objLogger.Trace("aft CompareTo() return  non-zero");
                                            memoryStreamTemp.Close();
                                            memoryStreamTemp.Dispose();
                                        }
                                    }
                                    else
                                    {
                                        if (m_objLogger != null)
                                            m_objLogger.Trace("MemoryStreamTemp == null");
                                    }
                                }
                                else
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("decrypt failed");
                                    // A blob that fails to decrypt ends the search with false and
                                    // cleared fields, even if a later slot would match.
                                    m_SensorBlob.m_Password = string.Empty;
                                    m_SensorBlob.m_UserID = string.Empty;
                                    m_SensorBlob.m_Username = string.Empty;
                                    m_SensorBlob.m_Domainname = string.Empty;
                                    result = false;
                                    break;
                                }
                            }
                            else
                            {
                                if (m_objLogger != null)
                                    m_objLogger.Trace("RetrievePBACredentialBlob() return " + objResult);

                                // A failed blob read returns false at once, leaving the fields as
                                // the fresh object had them.
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    // A failed status query clears the fields and reports false.
                    m_SensorBlob.m_Password = string.Empty;
                    m_SensorBlob.m_UserID = string.Empty;
                    m_SensorBlob.m_Username = string.Empty;
                    m_SensorBlob.m_Domainname = string.Empty;
                    result = false;
                }
            }
            catch (Exception ex)
            {
               
            }
            return result;
        }

        /// <summary>
        /// Returns the PBA templates whose user ID is 'user\domain', ignoring case, and as a side
        /// effect deletes the slots of other IDs that are malformed or belong to accounts
        /// CheckUserExist does not find.
        /// </summary>
        public bool GetEnrolledUserTemplateList(string strUsername, string strDomainname, out List<FingerTemplate> templatelist)
        {
            templatelist = new List<FingerTemplate>();
            bool retVal = false;
            try
            {
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA); ;
                uint ucPbaguiVersion;
                int templateCount, maximumTemplateCount, authIndex;
                bool PBAState = false, SSOState = false;
                // The status result must be OK; otherwise the method returns false with an empty
                // list.
                Lib.AT_RESULT objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("after GetPBAStatus() in GetEnrolledUserTemplateList");
                    m_objLogger.Trace(authIndex);
                    m_objLogger.Trace(objResult);
                }
                if (objResult == Lib.AT_RESULT.OK)
                {
                    // templateCount is capped at 20, so at most 20 indices can be queued and the
                    // 20-slot deleteList cannot overflow.
                    if (templateCount > 0 && templateCount <= 20)
                    {
                        int deleteCount = 0;
                        int[] deleteList = new int[20];
                        // No NUL is appended here, so a slot matches only if its decoded ID equals
                        // 'user\domain' exactly apart from case.
                        string strUserId = strUsername + "\\" + strDomainname;
                        for (int index = 0; index < templateCount; ++index)
                        {
                            Lib.AFSSTemplate template;
                            Lib.AT_RESULT result;
                            result = pba.RetrievePBATemplate(m_SensorName, (int)index, out template);
                            if (result == Lib.AT_RESULT.OK)
                            {
                                string userId = Encoding.Unicode.GetString(template.UserID);
                                if (userId.ToLower().CompareTo(strUserId.ToLower()) == 0)
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("userId =  " + userId);
                                    templatelist.Add(FingerTemplate.GetFingerTemplate(template));
                                }
                                else
                                {
                                    // Another user's slot is queued for deletion when its ID has
                                    // no backslash after the first character, or when
                                    // CheckUserExist does not find the account. Example: 'ann\HQ'
                                    // plus NUL splits at 3 into 'ann' and 'HQ' once the NUL is
                                    // trimmed, while '\HQ' has its separator at 0 and is deleted.
                                    int indexSeparator = userId.IndexOf("\\");
                                    if (indexSeparator <= 0)
                                        deleteList[deleteCount++] = (int)index;
                                    else
                                    {
                                        string userName = userId.Substring(0, indexSeparator);
                                        string domain = userId.Substring(indexSeparator + 1).Trim('\0');
                                        if (!this.CheckUserExist(userName, domain))
                                            deleteList[deleteCount++] = (int)index;
                                    }
                                }
                            }
                        }

                        if (deleteCount != 0)
                        {
                            // Deletes from the highest queued index down. The indices were queued
                            // in ascending order, so any renumbering of later slots after a delete
                            // cannot move a slot still waiting to be deleted.
                            for (int index = deleteCount - 1; index >= 0; --index)
                            {
                                pba.DeletePBATemplate(m_SensorName, (int)deleteList[index]);
                            }
                        }
                        // A slot that fails to read is skipped, and the result is still true.
                        retVal = true;
                    }
                    else
                    {
                        retVal = false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Trace(ex.ToString());
            }
            return retVal;
        }

         /// <summary>
         /// Returns the templates of every account that still exists, and deletes slots whose IDs
         /// are malformed or belong to accounts CheckUserExist does not find.
         /// </summary>
         public bool GetAllUserTemplateList(out List<FingerTemplate> templatelist)
        {
		
            templatelist = new List<FingerTemplate>();
            bool bRet = false;
            Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA); ;
            uint ucPbaguiVersion;
            int templateCount, maximumTemplateCount, authIndex;
            bool PBAState = false, SSOState = false;
            // Only templateCount from this call decides whether the slots are read.
            Lib.AT_RESULT objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);

            if (m_objLogger != null)
            {
                m_objLogger.Trace("after GetPBAStatus() in GetAllUserTemplateList");
                m_objLogger.Trace(authIndex);
            }
            if (templateCount > 0 && templateCount <= 20)
            {
                int deleteCount = 0;
                int[] deleteList =new int[20];
                // Starts as success and turns false when a slot read fails.
                bRet = true;
                for (int iIndex = 0; iIndex < templateCount; ++iIndex)
                {
                    Lib.AFSSTemplate template = null;
                    // If the read throws, result keeps this preset, which the OK test below does
                    // not accept, so the slot counts as a failed read and the scan stops.
                    Lib.AT_RESULT result = (Lib.AT_RESULT)(-1000);
                    try
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("bef RetrievePBATemplate()");
                        result = pba.RetrievePBATemplate(m_SensorName, (int)iIndex, out template);
                        if (m_objLogger != null)
                            m_objLogger.Trace(result);
                    }
                    catch (Exception objException)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Error(objException.ToString());
                    }

                    if (result == Lib.AT_RESULT.OK)
                    {
                        try
                        {
                            string strUserID = Encoding.Unicode.GetString(template.UserID);
                            int indexSeparator = strUserID.IndexOf("\\");

                            // IDs without a backslash after their first character, and IDs whose
                            // account CheckUserExist does not find, are queued for deletion; only
                            // templates of existing accounts are returned.
                            if (indexSeparator <= 0)
                            {
                                deleteList[deleteCount++] = (int)iIndex;
                                continue;
                            }
                            string userName = strUserID.Substring(0, indexSeparator);
                            string userDomain = strUserID.Substring(indexSeparator + 1).Trim('\0');

                            if (CheckUserExist(userName, userDomain))
                                templatelist.Add(FingerTemplate.GetFingerTemplate(template));
                            else
                            {
                                deleteList[deleteCount++] = (int)iIndex;
                            }
                        }
                        catch (Exception ex)
                        {
                             // A parse or conversion error skips just this slot; the scan goes on.
                             if (m_objLogger != null)
                                 m_objLogger.Error(ex.ToString());
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("RetrievePBATemplate return failed.");
                        if (m_objLogger != null)
                            m_objLogger.Trace("RetrievePBATemplate() return  " + result);
                        bRet = false;
                        break;
                    }
                  
                }
                // Deletion runs even after the scan stopped early, so the slots queued before the
                // failed read are still removed.
                if (deleteCount != 0)
                {
                    for (int iIndex = deleteCount - 1; iIndex >= 0; --iIndex)
                        pba.DeletePBATemplate(m_SensorName, (int)deleteList[iIndex]);
                }
            }
            else
                bRet = false;
            if (m_objLogger != null) m_objLogger.Trace("leave GetAllUserTemplateList()");
            return bRet;
        }

        public bool UpdateFingerTemplateInFlash(Lib.AFSSTemplate FingerTemplate)
        {
            if (m_objLogger != null)
                m_objLogger.Trace("entry UpdateFingerTemplateInFlash");

            // Inside this method FingerTemplate names the parameter, not the FingerTemplate class.
            // Its UTF-16 user ID and its finger index identify the slot to overwrite.
            string strUsername = Encoding.Unicode.GetString(FingerTemplate.UserID);
            Lib.eFingerIndex index = FingerTemplate.FingerIndex;
            bool duplicate = false;
            bool bRet = false;
            Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA); ;
            uint ucPbaguiVersion;
            int templateCount, maximumTemplateCount, authIndex;
            bool PBAState = false, SSOState = false;
            Lib.AT_RESULT objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);

            if (m_objLogger != null)
                m_objLogger.Trace("after GetPBAStatus(), authIndex = {0}", authIndex);

            // Declared outside the loop so that after the break on a match it still holds the slot
            // number that UpdatePBATemplate receives.
            int iIndex = 0;
            if (templateCount > 0 && templateCount <= 20)
            {
                for (; iIndex < templateCount; ++iIndex)
                {
                    Lib.AFSSTemplate template = null;
                    Lib.AT_RESULT result = (Lib.AT_RESULT)(-1000);
                    try
                    {
                        result = pba.RetrievePBATemplate(m_SensorName, (int)iIndex, out template);
                    }
                    catch (Exception objException)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Error(objException.ToString());
                    }
                    if (result == Lib.AT_RESULT.OK)
                    {
                        try
                        {
                            string userId = Encoding.Unicode.GetString(template.UserID);
                            Lib.eFingerIndex indexU = template.FingerIndex;

                            // Matches when the decoded user IDs are equal apart from case and the
                            // finger index is the same; the first such slot is the one updated.
                            if (userId.ToLower().Equals(strUsername.ToLower()) && index == template.FingerIndex)
                            {
                                if (m_objLogger != null)
                                    m_objLogger.Trace("Find the template to update");
                                duplicate = true;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Error(ex.ToString());
                        }
                    }
                    else
                    {
                        if (m_objLogger != null)
                            m_objLogger.Error("RetrievePBATemplate return failed.");
                        // A failed read ends the search without an update, so the method returns
                        // false.
                        break;
                    }
                }
                if (duplicate)
                {
                    if (pba.UpdatePBATemplate(m_SensorName, FingerTemplate, (int)iIndex) == Lib.AT_RESULT.OK)
                    {
                        bRet = true;
                        if (m_objLogger != null)
                            m_objLogger.Trace("UpdatePBATemplate succ");
                    }
                    else
                    {
                        if (m_objLogger != null)
                            m_objLogger.Error("UpdatePBATemplate fail");
                    }
                }
            }
            if (m_objLogger != null)
                m_objLogger.Trace("leave UpdateFingerTemplateInFlash()");
            return bRet;
        }

        /// <summary>
        /// Lists the finger indices enrolled for a Windows account, from the service on secure
        /// sensors or from the PBA slots otherwise, where it also deletes slots of vanished
        /// accounts.
        /// </summary>
        public bool GetEnrolledUserFingerInfo(string strUsername, string strDomainname, bool bIsSecurity, out int[] lstFingers, out int fingerCount)
        {
            bool bResult = false;
            Byte[] pUserID;
            // Secure-path key: 'user\domain' plus a terminating NUL, in UTF-16.
            pUserID = Encoding.Unicode.GetBytes(strUsername + "\\" + strDomainname + '\0');
            if ((m_objLogger != null))
             m_objLogger.Trace("userID is " + Encoding.Unicode.GetString(pUserID));
            Lib.AFSSUserInfoList pEnrolledFingerList = new Lib.AFSSUserInfoList();
            UInt16 pNumEnrolledFingerEntries = 0;
            // Starts as a 10-slot array. fingerCount, not lstFingers.Length, says how many entries
            // are valid, since the non-secure path and the empty secure result keep this array.
            lstFingers = new int[10];
            fingerCount = 0;
            if (bIsSecurity == true)
            {
                Lib.AT_RESULT objResult;
                // Secure sensors answer from the service's enrollment list for this user ID; on
                // success lstFingers is replaced by an array of exactly the listed length.
                objResult = this.m_client.GetEnrolledFingerList(pUserID, out pEnrolledFingerList, out pNumEnrolledFingerEntries);

                if (m_objLogger != null)    
                    m_objLogger.Trace("GetEnrolledFingerList() return  " + objResult + " and finger count is " + pEnrolledFingerList.Count);

                if (objResult == Lib.AT_RESULT.OK)
                {
                    bResult = true;

                    int nFingerCount = pEnrolledFingerList.Count;

                    // An OK but empty list is success with zero fingers.
                    if (nFingerCount == 0)
                    {
                        fingerCount = 0;
                        return bResult;
                    }
                    else
                    {
                        int iIndex = 0;

                        lstFingers = new int[pEnrolledFingerList.Count];
                        foreach (Lib.AFSSUserInfo pEnrolledFingerData in pEnrolledFingerList)
                        {
                            lstFingers[iIndex++] = (int)pEnrolledFingerData.FingerIndex;
                        }
                        fingerCount = pEnrolledFingerList.Count;
                    }
                }
                else
                {
                    bResult = false;
                    fingerCount = 0;
                }

            }
            else
            {
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)m_client.GetExtensionInterface(IIDLEGACYPBA);
                int iFingerCount = 0;
                uint ucPbaguiVersion;
                int templateCount, maximumTemplateCount, authIndex;
                bool bPBAState = false, bSSOState = false;
                Lib.AT_RESULT objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out bPBAState, out bSSOState);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("after GetPBAStatus() in GetEnrolledUserFingerInfo");
                    m_objLogger.Trace(authIndex);
                }

                // Non-secure path: fingerCount briefly holds the slot count, which drives the
                // range checks and the loop, and is overwritten with the number of this user's
                // fingers afterwards.
                fingerCount = templateCount;
                if (m_objLogger != null)
                    m_objLogger.Trace("templateCount =  " + templateCount);

                if ((fingerCount > 0) && (fingerCount <= 20))
                {
                    int deleteCount = 0;
                    int[] deleteList = new int[20];
                    string strUserId = strUsername + "\\" + strDomainname;
                    for (int iIndex = 0; iIndex < fingerCount; ++iIndex)
                    {
                        Lib.AFSSTemplate template;
                        Lib.AT_RESULT result;
                        result = pba.RetrievePBATemplate(m_SensorName, (int)iIndex, out template);
                        if (result == Lib.AT_RESULT.OK)
                        {
                            string strUserID = Encoding.Unicode.GetString(template.UserID);

                            if (m_objLogger != null)
                                m_objLogger.Trace("userId =  " + strUserID);

                            // Matching ignores case and uses 'user\domain' without a NUL. Slots of
                            // other IDs go through the same delete rules as in
                            // GetEnrolledUserTemplateList.
                            if (strUserID.ToLower().CompareTo(strUserId.ToLower()) == 0)
                            {
                                if (m_objLogger != null)
                                    m_objLogger.Trace("userId =  " + strUserID);

                                lstFingers[iFingerCount++] = (int)template.FingerIndex;
                            }
                            else
                            {
                                int indexSeparator = strUserID.IndexOf("\\");
                                if (indexSeparator <= 0)
                                    deleteList[deleteCount++] = (int)iIndex;
                                else
                                {
                                    string userName = strUserID.Substring(0, indexSeparator);
                                    string domain = strUserID.Substring(indexSeparator + 1).Trim('\0');
                                    if (!this.CheckUserExist(userName, domain))
                                        deleteList[deleteCount++] = (int)iIndex;
                                }
                            }
                        }
                    }

                    if (deleteCount != 0)
                    {
                        for (int i = deleteCount - 1; i >= 0; --i)
                        {
                            pba.DeletePBATemplate(m_SensorName, (int)deleteList[i]);
                        }
                    }

                    fingerCount = iFingerCount;
                    bResult = true;
                }
                else if (fingerCount == 0)
                {
                    // Zero slots is success with no fingers, while a count outside 0 to 20 is
                    // failure.
                    fingerCount = 0;
                    bResult = true;
                }
                else
                {
                    fingerCount = 0;
                    bResult = false;
                }
            }

            if (m_objLogger != null)
                m_objLogger.Trace("leave GetEnrolledUserFingerInfo() return  " + bResult + " , fingerCount = " + fingerCount);
            return bResult;
        }

        /// <summary>
        /// Returns true once any enrolled finger belongs to someone other than the given account,
        /// and false when none does or the lookup fails.
        /// </summary>
        public bool GetFUSUserFingerInfo(string strUsername, string strDomainname, bool bIsSecurity)
        {
            bool bResult = false;
            Byte[] pUserID = Encoding.Unicode.GetBytes(strUsername + "\\" + strDomainname + '\0');
            if (m_objLogger != null)
                m_objLogger.Trace("userID is " + Encoding.Unicode.GetString(pUserID));
            Lib.AFSSUserInfoList pEnrolledFingerList = new Lib.AFSSUserInfoList();
            UInt16 pNumEnrolledFingerEntries = 0;

            if (bIsSecurity == true)
            {
                Lib.AT_RESULT objResult;

                // Passes null as the user ID, then compares each returned entry's decoded ID with
                // the decoded pUserID, NUL included.
                objResult = m_client.GetEnrolledFingerList(null, out pEnrolledFingerList, out pNumEnrolledFingerEntries);

                if (m_objLogger != null)    
                    m_objLogger.Trace("GetEnrolledFingerList() return  " + objResult + " and finger count is " + pEnrolledFingerList.Count);

                if (objResult == Lib.AT_RESULT.OK)
                {
                    foreach (Lib.AFSSUserInfo pEnrolledFingerData in pEnrolledFingerList)
                    {
                        if (Encoding.Unicode.GetString(pEnrolledFingerData.UserID) != Encoding.Unicode.GetString(pUserID))
                        {
                            bResult = true;
                            break;
                        }
                    }
                }
                else
                {
                    bResult = false;
                }
            }
            else
            {
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)m_client.GetExtensionInterface(IIDLEGACYPBA);
                uint ucPbaguiVersion;
                int templateCount, maximumTemplateCount, authIndex;
                bool bPBAState = false, bSSOState = false;
                // Only templateCount from this call is used.
                pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out bPBAState, out bSSOState);

                if (m_objLogger != null)
                {
                    m_objLogger.Trace("after GetPBAStatus() in GetFusUserFingerInfo");
                    m_objLogger.Trace(authIndex);
                }

                if (m_objLogger != null)
                    m_objLogger.Trace("templateCount =  " + templateCount);
                if ((templateCount > 0) && (templateCount <= 20))
                {
                    #region
                    string strUserId = strUsername + "\\" + strDomainname;
                    for (int iIndex = 0; iIndex < templateCount; ++iIndex)
                    {
                        Lib.AFSSTemplate template;
                        Lib.AT_RESULT result;
                        result = pba.RetrievePBATemplate(m_SensorName, (int)iIndex, out template);
                        if (result == Lib.AT_RESULT.OK)
                        {
                            string userId = Encoding.Unicode.GetString(template.UserID);

                            if (m_objLogger != null)
                                m_objLogger.Trace("userId =  " + userId);

                            // Case-insensitive comparison without a NUL; the first slot with
                            // another ID sets the result. Unlike the other PBA readers, this one
                            // deletes nothing.
                            if (userId.ToLower().CompareTo(strUserId.ToLower()) != 0)
                            {
                                if (m_objLogger != null)
                                    m_objLogger.Trace("userId =  " + userId);
                                bResult = true;
                                break;
                            }
                        }
                    }
                    #endregion
                }
                else if (templateCount == 0)
                {
                    bResult = false;
                }
                else
                {
                    bResult = false;
                }
            }

            if (m_objLogger != null)
                m_objLogger.Trace("leave GetEnrolledUserFingerInfo() return  " + bResult);
            return bResult;
        }

        /// <summary>
        /// Builds one UserInfo per account with the finger types enrolled for it, from the service
        /// on secure sensors or from the PBA slots otherwise.
        /// </summary>
        public bool GetAllEnrolledUserFingerInfo(out List<UserInfo> listUserInfo, bool bIsSecurity)
        {
            if (m_objLogger != null) 
                m_objLogger.Trace("Entering GetAllEnrollUserFingerInfo()");
            bool bResult = false;
            // The list is created before the try, so the caller receives a list even when the
            // method fails.
            listUserInfo = new List<UserInfo>();

            try
            {
                listUserInfo = new List<UserInfo>();
                Lib.AFSSUserInfoList pEnrolledFingerList = new Lib.AFSSUserInfoList();
                UInt16 pNumEnrolledFingerEntries = 0;

                if (bIsSecurity == true)
                {
                    Lib.AT_RESULT objResult = this.m_client.GetEnrolledFingerList(null, out pEnrolledFingerList, out pNumEnrolledFingerEntries);
                    if (objResult == Lib.AT_RESULT.OK)
                    {
                        bResult = true;
                        if (pEnrolledFingerList.Count == 0)
                            return bResult;
                        // Groups entries by exact user name and domain. An entry whose ID has no
                        // backslash after its first character ends the grouping, so later entries
                        // are left out while the result stays true.
                        foreach (Lib.AFSSUserInfo enrollFinger in pEnrolledFingerList)
                        {
                            string strUserID = Encoding.Unicode.GetString(enrollFinger.UserID);
                            int indexSeparator = strUserID.IndexOf("\\");
                            if (indexSeparator <= 0)
                                break;
                            string userName = strUserID.Substring(0, indexSeparator);
                            string domain = strUserID.Substring(indexSeparator + 1).Trim('\0');
                            bool bFound = false;
                            foreach (UserInfo enrolledUserInfo in listUserInfo)
                            {
                                if (enrolledUserInfo.UserName == userName
                                    && enrolledUserInfo.DomainName == domain)
                                {
                                    bFound = true;
                                    enrolledUserInfo.FingerIndexList.Add(FingerTemplate.GetFingerType(enrollFinger.FingerIndex));
                                    break;
                                }
                            }
                            if (!bFound)
                            {
                                UserInfo finger = new UserInfo();
                                finger.UserName = userName;
                                finger.DomainName = domain;

                                finger.FingerIndexList.Add(FingerTemplate.GetFingerType(enrollFinger.FingerIndex));
                                listUserInfo.Add(finger);
                            }
                        }
                    }
                    else
                        bResult = false;
                }
                else
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("---enter GetAllEnrolledUserFingerInfo()---");
                    Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA);

                    int deleteCount = 0;
                    // 30 slots, more than the 20-slot cap on templateCount, so the delete queue
                    // cannot overflow.
                    int[] deleteList = new int[30];

                    uint ucPbaguiVersion;
                    int templateCount, maximumTemplateCount, authIndex;
                    bool PBAState = false, SSOState = false;
                    Lib.AT_RESULT objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);

                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace(authIndex);
                        m_objLogger.Trace(objResult);
                        m_objLogger.Trace("after GetPBAStatus() in GetAllEnrolledUserFingerInfo");
                    }
                    if (m_objLogger != null)
                        m_objLogger.Trace("GetPBAStatus() return " + objResult + " , finger count is " + templateCount);

                    if (objResult == Lib.AT_RESULT.OK)
                    {
                        if (templateCount > 0 && templateCount <= 20)
                        {
                            int iIndex;
                            for (iIndex = 0; iIndex < templateCount; ++iIndex)
                            {
                                Lib.AFSSTemplate template;
                                Lib.AT_RESULT result;
                                result = pba.RetrievePBATemplate(m_SensorName, (int)iIndex, out template);
                                if (result == Lib.AT_RESULT.OK)
                                {
                                    string strUserID = Encoding.Unicode.GetString(template.UserID);

                                    int indexSeparator = strUserID.IndexOf("\\");
                                    if (indexSeparator <= 0)
                                    {
                                        if (m_objLogger != null)
                                            m_objLogger.Trace("---indexSeparator <= 0 in GetAllEnrolledUserFingerInfo()---");
                                        deleteList[deleteCount++] = (int)iIndex;
                                    }
                                    else
                                    {
                                        string userName = strUserID.Substring(0, indexSeparator);
                                        string domain = strUserID.Substring(indexSeparator + 1).Trim('\0');

                                        bool bFound = false;

                                        // Existing accounts are grouped ignoring case, keeping the
                                        // spelling first seen. Example: slots 'ann\HQ' with finger
                                        // A and 'ANN\hq' with finger B give one entry 'ann'/'HQ'
                                        // holding both fingers.
                                        if (this.CheckUserExist(userName, domain))
                                        {
                                            if (listUserInfo.Count == 0)
                                            {
                                                UserInfo finger = new UserInfo();
                                                finger.UserName = userName;
                                                finger.DomainName = domain;
                                                finger.FingerIndexList.Add(FingerTemplate.GetFingerType(template.FingerIndex));
                                                listUserInfo.Add(finger);
                                                if (m_objLogger != null) 
                                                    m_objLogger.Trace("aft add user ");
                                            }
                                            else
                                            {
                                                foreach (UserInfo enrolledUserInfo in listUserInfo)
                                                {
                                                    if (enrolledUserInfo.UserName.ToLower() == userName.ToLower()
                                                        && enrolledUserInfo.DomainName.ToLower() == domain.ToLower())
                                                    {
                                                        bFound = true;
                                                        enrolledUserInfo.FingerIndexList.Add(FingerTemplate.GetFingerType(template.FingerIndex));
                                                        if (m_objLogger != null) 
                                                            m_objLogger.Trace("aft add fingerprint ");
                                                        break;
                                                    }
                                                }
                                                if (!bFound)
                                                {
                                                    UserInfo finger = new UserInfo();
                                                    finger.UserName = userName;
                                                    finger.DomainName = domain;
                                                    finger.FingerIndexList.Add(FingerTemplate.GetFingerType(template.FingerIndex));
                                                    listUserInfo.Add(finger);
                                                    if (m_objLogger != null) 
                                                        m_objLogger.Trace("add new user ");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (m_objLogger != null)
                                                m_objLogger.Trace("---CheckUserExist() in  GetAllEnrolledUserFingerInfo() return false---");
                                            deleteList[deleteCount++] = (int)iIndex;
                                        }
                                    }
                                }
                                else
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("RetrievePBATemplate() return  " + result);

                                    bResult = false;
                                    break;
                                }
                            }
                            // Success and the deletions both require that every slot was read;
                            // after a failed read the queued deletions are not done and the result
                            // is false.
                            if (iIndex == templateCount)
                            {
                                bResult = true;
                                if (deleteCount != 0)
                                {
                                    for (int i = deleteCount - 1; i >= 0; --i)
                                    {
                                        if (m_objLogger != null) 
                                            m_objLogger.Trace("---DeletePBATemplate() in  GetAllEnrolledUserFingerInfo() return false---");
                                        pba.DeletePBATemplate(m_SensorName, (int)deleteList[i]);
                                    }
                                }
                            }
                        }
                        else if (templateCount == 0)
                            bResult = true;
                        else
                        {
                            if (m_objLogger != null) 
                                m_objLogger.Trace("tempcount read failed and tempcount is   "+templateCount);
                            bResult = false;
                        }
                    }
                    else
                    {
                        bResult = false;
                        // A failed status query returns false directly; the finally still logs.
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Trace(ex.ToString());
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting GetAllEnrollUserFingerInfo() and return "+ bResult);
            }
            return bResult;
        }

        /// <summary>
        /// Asks CLoginUserUtilities whether the account exists; the PBA readers delete a slot when
        /// this returns false.
        /// </summary>
        public bool CheckUserExist(string strUserName, string strDomainName)
        {
            if (m_objLogger != null)
                m_objLogger.Trace("***enter CheckUserExist()***");

            CLoginUserUtilities objLoginUserUti;
            bool bResult = false;

            objLoginUserUti = new CLoginUserUtilities();


            // A null name or domain gives false, which those readers treat as a missing account.
            if (strUserName != null && strDomainName != null)
            {
                try
                {
                    bResult = objLoginUserUti.CheckIsUserExist(strUserName, strDomainName);
                    if (m_objLogger != null) 
                        m_objLogger.Trace(" ** CheckIsUserExist ** return");
                    if (m_objLogger != null) 
                        m_objLogger.Trace(bResult);
                }
                catch (Exception ex)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("****exception ****" + ex.Message);
                    // A lookup exception counts as the account existing, so a failing lookup does
                    // not lead the readers to delete templates.
                    bResult = true;
                }
            }
            if (m_objLogger != null) 
                m_objLogger.Trace("***CheckUserExist() return ***");
            if (m_objLogger != null) 
                m_objLogger.Trace(bResult);

            return bResult;
        }



        /// <summary>
        /// Delete one special fingerprint or all fingerprints of specified user.
        /// </summary>
        /// <param name="strUsername">Windows User</param>
        /// <param name="strDomainname">Windows Domain</param>
        /// <param name="fingerIndex">Finger</param>
        /// <returns></returns>
        public bool DeleteFingerprint(string strUsername, string strDomainname, int fingerIndex, bool bIsSecurity, FingerTemplate fingerTemplate)
        {
            bool bResult = false;

            Byte[] pUserID;
            // UTF-16 'user\domain' plus NUL, used as the user ID on the secure path.
            pUserID = Encoding.Unicode.GetBytes(strUsername + "\\" + strDomainname + '\0');

            if (m_objLogger != null)
                m_objLogger.Trace("userID is " + Encoding.Unicode.GetString(pUserID));

            // Secure sensors delete through the service with the owner pass phrase, and
            // fingerIndex is cast straight to the library's finger index.
            string strPassPhrase = this.GetPassPhrase();
            if (bIsSecurity == true)
            {
                Lib.AT_RESULT objResult;

                objResult = this.m_client.DeleteTemplateWithPassPhrase(strPassPhrase, pUserID, (Lib.eFingerIndex)fingerIndex);


                if (m_objLogger != null)    
                    m_objLogger.Trace("DeleteTemplateWithPassPhrase() return  " + objResult);

                if (objResult == Lib.AT_RESULT.OK)
                {
                    bResult = true;
                    
                }
                else
                    bResult = false;
            }
            else
            {
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA); ;
                uint ucPbaguiVersion;
                int templateCount, maximumTemplateCount, authIndex;
                bool PBAState = false, SSOState = false;
                Lib.AT_RESULT objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);





                if (m_objLogger != null)
                    m_objLogger.Trace("after GetPBAStatus() In DeleteFingerprint");

                // The non-secure path needs 1 to 20 slots; otherwise nothing is deleted and the
                // result is false.
                if (templateCount > 0 && templateCount <= 20)
                {
                    // 0 for all finger (delete all finger)
                    string strUserId = strUsername + "\\" + strDomainname;
                    if (fingerIndex == 0)
                    {
                        // In delete-all mode the matching slots are collected first, into a
                        // 10-entry array.
                        int[] deleteList = new int[10]; // max count is 10
                        int iDeleteCount = 0;

                        for (int indexFlash = 0; indexFlash < templateCount; ++indexFlash)
                        {
                            Lib.AFSSTemplate template;
                            Lib.AT_RESULT result;
                            result = pba.RetrievePBATemplate(m_SensorName, (int)indexFlash, out template);
                            if (result == Lib.AT_RESULT.OK)
                            {
                                string userId = Encoding.Unicode.GetString(template.UserID);

                                if (m_objLogger != null) 
                                    m_objLogger.Trace("fingerIndex =  " + fingerIndex);
                                if (m_objLogger != null) 
                                    m_objLogger.Trace("pbaTemplate.FingerIndex =  " + (int)template.FingerIndex);

                                if (userId.ToLower().CompareTo(strUserId.ToLower()) == 0)
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("userId =  " + userId);
                                    deleteList[iDeleteCount++] = indexFlash;
                                }
                            }
                        }
                        // Deletes from the last collected slot back to the first. A failed delete
                        // stops with false, and if no slot matched the result stays false.
                        for (int i = iDeleteCount; i > 0; i--)
                        {
                            objResult = pba.DeletePBATemplate(m_SensorName, deleteList[i - 1]);
                            if (objResult == Lib.AT_RESULT.OK)
                            {
                                bResult = true;
                            }
                            else
                            {
                                bResult = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Single-finger mode deletes the first slot matching the user ID and
                        // finger index and stops there; if that delete fails, the scan goes on to
                        // later slots.
                        for (int index = 0; index < templateCount; ++index)
                        {
                            Lib.AFSSTemplate template;
                            Lib.AT_RESULT result;
                            result = pba.RetrievePBATemplate(m_SensorName, (int)index, out template);
                            if (result == Lib.AT_RESULT.OK)
                            {
                                string userId = Encoding.Unicode.GetString(template.UserID);

                                if (m_objLogger != null) 
                                    m_objLogger.Trace("fingerIndex =  " + fingerIndex);
                                if (m_objLogger != null) 
                                    m_objLogger.Trace("pbaTemplate.FingerIndex =  " + (int)template.FingerIndex);

                                if (userId.ToLower().CompareTo(strUserId.ToLower()) == 0 &&
                                    (int)template.FingerIndex == fingerIndex)
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("userId =  " + userId);
                                    if (pba.DeletePBATemplate(m_SensorName, (int)index) == Lib.AT_RESULT.OK)
                                    {
                                        bResult = true;

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    bResult = false;
                }
            }

            if (m_objLogger != null)  
                m_objLogger.Trace("leave DeleteTemplateWithPassPhrase() return  " + bResult);

            return bResult;
        }

        /// <summary>
        /// Replaces the stored Windows password of an account, in the service payloads on secure
        /// sensors or in every matching PBA credential blob otherwise.
        /// </summary>
        public bool UpdatePassword(string strUserName, string strDomainName, string strPassword, bool bIsSecurity)
        {
            byte[] cipherText_ = null, cipherTextTemp=null;


            bool bResult = false;
            try
            {
                Byte[] pUserID;
                pUserID = Encoding.Unicode.GetBytes(strUserName + "\\" + strDomainName + '\0');

                if (bIsSecurity == true)
                {
                    // Secure path: loads the user's payloads, finds the one whose stored user name
                    // and domain equal the arguments exactly, swaps in a copy carrying the new
                    // password and writes the whole list back.
                    string strPassPhrase = this.GetPassPhrase();
                    Lib.AFSSPayloadList pList = new Lib.AFSSPayloadList();
                    if (m_objLogger != null) m_objLogger.Trace("bef ReqFullPayloadListWithPassPhrase");
                    m_client.ReqFullPayloadListWithPassPhrase(strPassPhrase, pUserID, out pList);
                    if (m_objLogger != null) m_objLogger.Trace("aft ReqFullPayloadListWithPassPhrase");

                    foreach (Lib.AFSSPayload aPayload in pList)
                    {
                        byte[] pData = aPayload.PayloadData;
                        string strTempUserName;
                        string strTempDomainName;

                        GetUsernameFormPayloadData(pData, out strTempUserName);
                        GetDomainNameFormPayloadData(pData, out strTempDomainName);

                        if (strTempUserName == strUserName && strTempDomainName == strDomainName)
                        {
                            if (m_objLogger != null) 
                                m_objLogger.Trace("UpdatePassword: User found from sensor");
                            

                            uint nSize;
                            byte[] pUpdatedData = UpdatePayloadWithPassword(pData, strPassword, out nSize);
                            // Ready for update.
                            pList.Remove(aPayload);
                            // The loop breaks right after pList is changed, so the enumeration
                            // never continues over the modified list. The new payload is typed
                            // OTHER and sized by the value UpdatePayloadWithPassword reports, cast
                            // to a byte.
                            Lib.AFSSPayload aPayload_temp = new Lib.AFSSPayload(Lib.ePayloadType.OTHER, pUpdatedData, (byte)nSize);
                            pList.Add(aPayload_temp);

                            // bResult stays false when no payload matched or the update call
                            // failed.
                            bResult = (m_client.ReqPayloadUpdateWithPassPhrase(strPassPhrase, pUserID, pList) == Lib.AT_RESULT.OK);
                            break;
                        }
                    }
                }
                else
                {
                    CSensorBlobData objSensorBlobData = new CSensorBlobData();

                    Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA);

                    uint ucPbaguiVersion;
                    int templateCount, maximumTemplateCount, authIndex;
                    bool PBAState = false, SSOState = false;
                    Lib.AT_RESULT objResult;

                    bool bUpdated = false;

                    if (m_objLogger != null) m_objLogger.Trace("bef GetPBAStatus()");

                    objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);
                    if (m_objLogger != null) m_objLogger.Trace("GetPBAStatus() return " + objResult.ToString());
                    if (m_objLogger != null) m_objLogger.Trace("templateCount return " + templateCount.ToString());
                    if (m_objLogger != null)
                        m_objLogger.Trace("after GetPBAStatus() in UpdatePassword");

                    if (objResult == Lib.AT_RESULT.OK)
                    {
                        // Non-secure path: each slot's credential blob is decrypted, and every one
                        // whose m_UserID equals 'user\domain' plus NUL is serialized again with
                        // the new password, encrypted and written back to the same slot.
                        if (templateCount > 0 && templateCount <= 20)
                        {
                            // Decrypt Blob to find the correct password.
                            for (int nIndex = 0; nIndex < templateCount; nIndex++)
                            {
                                byte[] ppEncryptedCredentials;

                                if (m_objLogger != null) m_objLogger.Trace("bef RetrievePBACredentialBlob()");
                                objResult = pba.RetrievePBACredentialBlob(m_SensorName, nIndex, out ppEncryptedCredentials);

                                if (objResult == Lib.AT_RESULT.OK)
                                {
                                    // Decrypt credential blob
                                    CAesEncrypt objAesEncrypt = new CAesEncrypt();
                                    string strKeyPath = "";
                                    string strIVPath = "";
                                    objAesEncrypt.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_OAE, ref strKeyPath, ref strIVPath);

                                    Byte[] ppDecryptedCredentials = null;

                                    if (objAesEncrypt.DecryptByteFromByte(ppEncryptedCredentials, strKeyPath, strIVPath, out ppDecryptedCredentials))
                                    {
                                        if (m_objLogger != null) m_objLogger.Trace("aft RetrievePBACredentialBlob() return " + objResult);

                                        MemoryStream memoryStreamTemp = new MemoryStream(ppDecryptedCredentials);

                                        if (memoryStreamTemp != null)
                                        {
                                            BinaryFormatter formatterTemp = new BinaryFormatter();

                                            if (m_objLogger != null) m_objLogger.Trace("MemoryStreamTemp != null");

                                            CSensorBlobData objSensorBlobDataTemp = (CSensorBlobData)formatterTemp.Deserialize(memoryStreamTemp);

                                            if (objSensorBlobDataTemp.m_UserID.CompareTo(Encoding.Unicode.GetString(pUserID)) == 0)
                                            {
                                                if (m_objLogger != null) m_objLogger.Trace("aft CompareTo() return  0");
                                                objSensorBlobData = new CSensorBlobData();
                                                objSensorBlobData.m_Password = strPassword;
                                                objSensorBlobData.m_UserID = objSensorBlobDataTemp.m_UserID;
                                                objSensorBlobData.m_Username = objSensorBlobDataTemp.m_Username;
                                                objSensorBlobData.m_Domainname = objSensorBlobDataTemp.m_Domainname;
                                                objSensorBlobData.m_FingerIndex = objSensorBlobDataTemp.m_FingerIndex;

                                                if (m_objLogger != null) m_objLogger.Trace("userID = " + objSensorBlobDataTemp.m_UserID);

                                                memoryStreamTemp.Close();
                                                memoryStreamTemp.Dispose();

                                                // encrypt data member
                                                memoryStreamTemp = new MemoryStream();
                                                formatterTemp = new BinaryFormatter();

                                                formatterTemp.Serialize(memoryStreamTemp, objSensorBlobData);

                                                int nSizeOfMemory = (int)memoryStreamTemp.Length;

                                                Byte[] m_pBioDataTemp = new Byte[nSizeOfMemory];

                                                m_pBioDataTemp = memoryStreamTemp.GetBuffer();


                                                memoryStreamTemp.Close();
                                                memoryStreamTemp.Dispose();
                                                // Encrypt CredentialBlob

                                                string strKeyPath1 = "";
                                                string strIVPath1 = "";
                                                objAesEncrypt = new CAesEncrypt();
                                                objAesEncrypt.GetPrivateKey(CAesEncrypt.CERT_TYPE.CERT_OAE, ref strKeyPath1, ref strIVPath1);


                                                if (objAesEncrypt.EncryptByteToByte(m_pBioDataTemp, strKeyPath1, strIVPath1, out cipherText_))
                                                {
                                                    // Update the blob
                                                    objResult = pba.UpdatePBACredentialBlob(m_SensorName, cipherText_, nIndex);
                                                    if (objResult != Lib.AT_RESULT.OK)
                                                        return false;
                                                    bUpdated = true;


                                                }
                                                else
                                                {
                                                    if (m_objLogger != null) m_objLogger.Trace("encrypt failed");
                                                    return false;
                                                }
                                                // continue keeps scanning, so every slot holding
                                                // this user's blob is rewritten, not just the first.
                                                continue;

                                            }
                                            else
                                            {
                                                if (m_objLogger != null) m_objLogger.Trace("aft CompareTo() return  non-zero");
                                                memoryStreamTemp.Close();
                                                memoryStreamTemp.Dispose();
                                            }
                                        }
                                        else
                                        {
                                            if (m_objLogger != null) m_objLogger.Trace("MemoryStreamTemp == null");
                                        }
                                    }
                                    else
                                    {
                                        if (m_objLogger != null) m_objLogger.Trace("decrypt failed");
                                        // Any failed read, decryption, encryption or write returns
                                        // false at once, while slots rewritten earlier keep the
                                        // new password.
                                        return false;
                                    }

                                }
                                else
                                {
                                    return false;
                                }
                            }
                            // True only if at least one slot was rewritten.
                            bResult = bUpdated;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error(ex);

                bResult = false;


            }
            return bResult;
        }

        public bool GetPassword(string strUserName, string strDomainName, out string strPassword)
        {
            if (m_objLogger != null) 
                m_objLogger.Trace("Entering GetPassword");

            strPassword = "";

            bool bResult = false;
            try
            {
                string strPassPhrase = this.GetPassPhrase();
                // A null pass phrase is only logged; the payload request still goes ahead with it.
                if (strPassPhrase == null)
                {
                    if (m_objLogger != null) 
                        m_objLogger.Trace("PassPhrase = null");
                }

                Lib.AFSSPayloadList pList = new Lib.AFSSPayloadList();

                Byte[] pUserID;
                pUserID = Encoding.Unicode.GetBytes(strUserName + "\\" + strDomainName + '\0');

                if (m_objLogger != null) m_objLogger.Trace("bef ReqFullPayloadListWithPassPhrase");
                if (m_client == null && m_objLogger != null) m_objLogger.Trace("m_client is null");

                m_client.ReqFullPayloadListWithPassPhrase(strPassPhrase, pUserID, out pList);

                if (m_objLogger != null) m_objLogger.Trace("aft ReqFullPayloadListWithPassPhrase");

                // Each payload is deserialized for its user name and domain; the first exact match
                // supplies the password.
                foreach (Lib.AFSSPayload aPayload in pList)
                {
                    byte[] pData = aPayload.PayloadData;
                    string strTempUserName;
                    string strTempDomainName;

                    GetUsernameFormPayloadData(pData, out strTempUserName);
                    GetDomainNameFormPayloadData(pData, out strTempDomainName);

                    if (strTempUserName == strUserName && strTempDomainName == strDomainName)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("GetPassword: User found from sensor");
                        GetPasswordFormPayloadData(pData, out strPassword);
                        
                        bResult = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error(ex);

                bResult = false;
            }

            // False when no payload matched or anything threw, with strPassword left empty.
            return bResult;
        }

        public void GetDomainNameFormPayloadData(byte[] objPayloadData, out string szDomainName)
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering GetDomainNameFormPayloadData");

            // Each of these helpers deserializes the whole payload into CSensorPayloadData with
            // BinaryFormatter and reads one field of m_ExtraData, so GetPassword deserializes the
            // same bytes three times.
            MemoryStream memoryStream = new MemoryStream(objPayloadData);

            if (memoryStream != null)
            {
                BinaryFormatter formatter = new BinaryFormatter();

                CSensorPayloadData objSensorPayloadData = (CSensorPayloadData)formatter.Deserialize(memoryStream);

                szDomainName = objSensorPayloadData.m_ExtraData.szDomainName.ToString();

                memoryStream.Close();
                memoryStream.Dispose();
            }
            else
                szDomainName = "";

            if (m_objLogger != null) m_objLogger.Trace("Entering DomainName: " + szDomainName);
        }

        public void GetUsernameFormPayloadData(byte[] objPayloadData, out string szUserName)
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering GetUsernameFormPayloadData");

            MemoryStream memoryStream = new MemoryStream(objPayloadData);

            if (memoryStream != null)
            {
                BinaryFormatter formatter = new BinaryFormatter();

                CSensorPayloadData objSensorPayloadData = (CSensorPayloadData)formatter.Deserialize(memoryStream);

                szUserName = objSensorPayloadData.m_ExtraData.szUsername.ToString();

                memoryStream.Close();
                memoryStream.Dispose();
            }
            else
                szUserName = "";

            if (m_objLogger != null) m_objLogger.Trace("Entering UserName: " + szUserName);
        }

        public void GetPasswordFormPayloadData(byte[] objPayloadData, out string winPassword)
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering GetPasswordFormPayloadData");

            MemoryStream memoryStream = new MemoryStream(objPayloadData);

            if (memoryStream != null)
            {
                if (m_objLogger != null) m_objLogger.Trace("MemoryStreamTemp != null");

                BinaryFormatter formatter = new BinaryFormatter();

                CSensorPayloadData objSensorPayloadData = (CSensorPayloadData)formatter.Deserialize(memoryStream);

                winPassword = objSensorPayloadData.m_ExtraData.szPassword.ToString();

                memoryStream.Close();
                memoryStream.Dispose();
            }
            else
            {
                if (m_objLogger != null) m_objLogger.Trace("MemoryStreamTemp == null");
                winPassword = "";
            }
        }

        /// <summary>
        /// Reads all three fields from a single deserialization.
        /// </summary>
        public void GetUserInfoFormPayloadData(byte[] objPayloadData, out string winUsername, out string winDomain, out string winPassword)
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering GetUserInfoFormPayloadData");

            MemoryStream memoryStream = new MemoryStream(objPayloadData);

            if (memoryStream != null)
            {
                if (m_objLogger != null) m_objLogger.Trace("MemoryStreamTemp != null");

                BinaryFormatter formatter = new BinaryFormatter();

                CSensorPayloadData objSensorPayloadData = (CSensorPayloadData)formatter.Deserialize(memoryStream);

                winPassword = objSensorPayloadData.m_ExtraData.szPassword.ToString();
                winDomain = objSensorPayloadData.m_ExtraData.szDomainName.ToString();
                winUsername = objSensorPayloadData.m_ExtraData.szUsername.ToString();

                memoryStream.Close();
                memoryStream.Dispose();
            }
            else
            {
                if (m_objLogger != null) m_objLogger.Trace("MemoryStreamTemp == null");
                winPassword = "";
                winDomain = "";
                winUsername = "";
            }
        }

        /// <summary>
        /// Returns the payload serialized again with strPassword in place of the stored password.
        /// On any exception the original bytes come back unchanged, with nsize left at 0 or at the
        /// value computed before the failure.
        /// </summary>
        public byte[] UpdatePayloadWithPassword(byte[] objPayloadData, string strPassword, out uint nsize)
        {
            nsize = 0;
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Entering UpdatePayloadWithPassword");

                MemoryStream memoryStream = new MemoryStream(objPayloadData);

                CSensorPayloadData objSensorPayloadData = null;

                if (memoryStream != null)
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    objSensorPayloadData = (CSensorPayloadData)formatter.Deserialize(memoryStream);
                    objSensorPayloadData.m_ExtraData.szPassword = new StringBuilder(strPassword);
                    nsize = objSensorPayloadData.SensorPayloadDataSize(); // Set Payload Size, it should not contain password

                    memoryStream.Close();
                    memoryStream.Dispose();
                }

                if (m_objLogger != null) 
                    m_objLogger.Error("Start Write to byte[]");

                memoryStream = new MemoryStream();

                if (memoryStream != null)
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    formatter.Serialize(memoryStream, objSensorPayloadData);

                    int nSize = (int)memoryStream.Length;

                    byte[] bs = new byte[nSize];

                    // The returned array is the stream's internal buffer, as with the other
                    // GetBuffer calls in this class.
                    bs = memoryStream.GetBuffer();

                    memoryStream.Close();
                    memoryStream.Dispose();

                    if (m_objLogger != null) 
                        m_objLogger.Error("Update Payload Success");

                    return bs;
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error(ex);
            }
            if (m_objLogger != null) 
                m_objLogger.Error("Update Payload Failed");
            return objPayloadData;
        }

        #region PBA
        /// <summary>
        /// Enable PBA 
        /// </summary>
        /// <param name="bIsEnableSSO">Want to enable SSO or not</param>
        /// <returns></returns>
        public bool EnablePBA(bool bIsEnableSSO)
        {
            if (m_objLogger != null)
                m_objLogger.Trace("Entering EnablePBA()");

            bool bResult = false;
            try
            {
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA);
                Lib.AT_RESULT objResult = ((Lib.AT_RESULT)(-1000));
                if (pba != null)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("Start EnablePBA()");
                    if (m_objLogger != null)
                        m_objLogger.Trace("sensorName: " + m_SensorName);
                    if (m_objLogger != null)
                        m_objLogger.Trace("IsEnableSSO? : " + bIsEnableSSO);

                    // Enables pre-boot authentication on the named sensor with two fixed string
                    // arguments and the SSO choice; only OK makes the result true, and an
                    // exception or a null extension interface gives false.
                    objResult = pba.EnablePBA(m_SensorName, "SyraRia2", "SyraRia2", bIsEnableSSO);
                    if (objResult == Lib.AT_RESULT.OK)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("EnablePBA() successfully");
                        bResult = true;
                    }
                    if (m_objLogger != null)
                        m_objLogger.Trace("result: " + objResult);
                }
            }
            catch { }
            if (m_objLogger != null)
                m_objLogger.Trace("Exiting EnablePBA()");

            return bResult;
        }

        /// <summary>
        /// Disable PBA
        /// </summary>
        /// <returns></returns>
        public bool DisablePBA()
        {
            if (m_objLogger != null)
                m_objLogger.Trace("Entering DisablePBA()");

            bool bResult = false;
            try
            {
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA);
                Lib.AT_RESULT objResult = ((Lib.AT_RESULT)(-1000));
                if (pba != null)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("Start DisablePBA()");
                    if (m_objLogger != null)
                        m_objLogger.Trace("sensorName: " + m_SensorName);

                    // Only OK makes the result true; an exception or a null extension interface
                    // gives false.
                    objResult = pba.DisablePBA(m_SensorName);
                    if (objResult == Lib.AT_RESULT.OK)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("DisablePBA() successfully");
                        bResult = true;
                    }
                    if (m_objLogger != null)
                        m_objLogger.Trace("result: " + objResult);
                }
            }
            catch { }
            if (m_objLogger != null)
                m_objLogger.Trace("Exiting DisablePBA()");

            return bResult;
        }

        /// <summary>
        /// Query PBA status, SSO is possible if both PBA and SSO are enable
        /// </summary>
        /// <param name="PBAStatus">Is PBA enabled? </param>
        /// <param name="SSOStatus">Is SSO enabled? </param>
        /// <returns></returns>
        public bool GetSSOStatus(out bool PBAStatus, out bool SSOStatus,out byte[] credentialBlob)
        {
            if (m_objLogger != null)
                m_objLogger.Trace("Entering GetSSOStatus()");

            // credentialBlob is an out parameter, so every branch below either fills it through
            // RetrievePBACredentialBlob or sets it to null.
            bool bResult = false;
            PBAStatus = false;
            SSOStatus = false;
            try
            {
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA);
                Lib.AT_RESULT objResult = ((Lib.AT_RESULT)(-1000));
                uint ucPbaguiVersion = 0;
                int templateCount = 0, maximumTemplateCount = 0, authIndex = 0;
                bool PBAState = false, SSOState = false;
                if (pba != null)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("Start GetSSOStatus()");
                    // Repeats the status call every 100 ms while it returns the result cast from
                    // -926; any other result ends the loop, and every call, including the first,
                    // is followed by the pause.
                    do
                    {
                        objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);
                        if (m_objLogger != null)
                        {
                            m_objLogger.Trace("after GetPBAStatus() in GetSSOStatus");
                            m_objLogger.Trace(m_SensorName);
                            m_objLogger.Trace(authIndex);
                            m_objLogger.Trace(objResult);
                            m_objLogger.Trace(PBAState);
                            m_objLogger.Trace(SSOState);

                        }
                        Thread.Sleep(100);
                    } while (objResult == (Lib.AT_RESULT)(-926));
                    if (m_objLogger != null)
                        m_objLogger.Trace("objpbaguiVersion=" + ucPbaguiVersion.ToString() + ", objtemplateCount=" + templateCount.ToString() + ", objmaximumTemplateCount=" + maximumTemplateCount.ToString() + ", objauthIndex=" + authIndex.ToString() + ", objPBAState=" + PBAState.ToString() + ", objSSOState=" + SSOState.ToString());

                    if (objResult == Lib.AT_RESULT.OK)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("GetSSOStatus() successfully");
                        PBAStatus = PBAState;
                        SSOStatus = SSOState;


                        // A credential blob is read only when both PBA and SSO are on and
                        // authIndex names an existing slot. Example: with 3 slots, authIndex 2 is
                        // read, while 3 gives a null blob and false.
                        if (PBAState && SSOState != false)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("objauthIndex is ");
                            if (m_objLogger != null)
                                m_objLogger.Trace((int)authIndex);
                            if ((authIndex >= 0) && (authIndex < templateCount))
                            {
                                if (pba.RetrievePBACredentialBlob(m_SensorName, authIndex, out credentialBlob) == Lib.AT_RESULT.OK)
                                {
                                    if (m_objLogger != null)
                                        m_objLogger.Trace("RetrievePBACredentialBlob ruturn ok");
                                    // True only when the blob was read; PBAStatus and SSOStatus
                                    // are filled whenever the status call succeeded, even when the
                                    // result is false.
                                    bResult = true;
                                }
                                else
                                    credentialBlob = null;
                            }
                            else
                                credentialBlob = null;
                        }
                        else
                            credentialBlob = null;
                    }
                    else
                        credentialBlob = null;
                    if (m_objLogger != null)
                        m_objLogger.Trace("result: " + bResult);
                }
                else
                    credentialBlob = null;
            }
            catch
            {
                credentialBlob = null;           
            }
            if (m_objLogger != null)
                m_objLogger.Trace("Exiting GetSSOStatus()");

            return bResult;
        }

        /// <summary>
        /// Get Sensor PBA Enable Status
        /// </summary>
        /// <param name="PBAStatus">Is PBA Enable </param>
        /// <param name="SSOStatus">Is SSO Enable </param>
        /// <returns></returns>
        public bool GetPBAStatus(out bool PBAStatus, out bool SSOStatus)
        {
            if (m_objLogger != null)
                m_objLogger.Trace("Entering GetPBAStatus()");

            bool bResult = false;
            PBAStatus = false;
            SSOStatus = false;
            try
            {
                Lib.ILegacyPBA pba = (Lib.ILegacyPBA)this.m_client.GetExtensionInterface(IIDLEGACYPBA);
                Lib.AT_RESULT objResult = ((Lib.AT_RESULT)(-1000));

                if (pba != null)
                {
                    if (m_objLogger != null)
                        m_objLogger.Trace("Start GetPBAStatus()");

                     uint ucPbaguiVersion = 0;
                     int templateCount = 0, maximumTemplateCount = 0, authIndex = 0;
                     bool PBAState = false, SSOState = false;

                    // A single status query without the retry loop of GetSSOStatus; true and the
                    // two flags are set only on OK.
                    objResult = pba.GetPBAStatus(m_SensorName, out ucPbaguiVersion, out templateCount, out maximumTemplateCount, out authIndex, out PBAState, out SSOState);

                     if (m_objLogger != null)
                     {
                         m_objLogger.Trace("after GetPBAStatus() in GetPbaStatus");
                         m_objLogger.Trace(authIndex);
                         m_objLogger.Trace(objResult);
                     }

                    if (m_objLogger != null)
                        m_objLogger.Trace("objpbaguiVersion=" + ucPbaguiVersion.ToString() + ", objtemplateCount=" + templateCount.ToString() + ", objmaximumTemplateCount=" + maximumTemplateCount.ToString() + ", objauthIndex=" + authIndex.ToString() + ", objPBAState=" + PBAState.ToString() + ", objSSOState=" + SSOState.ToString());

                    if (objResult == Lib.AT_RESULT.OK)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("GetPBAStatus() successfully");
                        bResult = true;
                        PBAStatus = PBAState;
                        SSOStatus = SSOState;
                    }
                    if (m_objLogger != null)
                        m_objLogger.Trace("result: " + objResult);
                }
            }
            catch { }
            if (m_objLogger != null)
                m_objLogger.Trace("Exiting GetPBAStatus()");

            return bResult;
        }
        #endregion
        #region WBF API

        public uint GetSupportedSensorVendors(out List<string> lstVendorName, out List<uint> lstBioUnitID)
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering GetSupportedSensorVendors()");

            uint retVal = 0;
            lstVendorName = new List<string>();
            lstBioUnitID = new List<uint>();
            try
            {

            }
            finally
            {
                if (m_objLogger != null) m_objLogger.Trace("Exiting GetSupportedSensorVendors()");
            }
            return retVal;
        }

        public void InitializeBioUnitID(uint bioUnitID)
        {
            try
            {
               if (m_objLogger != null) m_objLogger.Trace("Entering InitializeBioUnitID()");
               
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in InitializeBioUnitID(): " + ex.Message);
            }
            finally
            {
                 if (m_objLogger != null) 
                     m_objLogger.Trace("Exiting InitializeBioUnitID()");
            }
        }

        public bool WBFGetDefaultBioUnitID(out uint uibioUnitID)
        {
            bool bRet = false;
            uibioUnitID = 0;
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Enter WBFGetDefaultBioUnitID()");

            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in WBFGetDefaultBioUnitID(): " + ex.Message);

            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exit WBFGetDefaultBioUnitID() With bRet = " + bRet + ";uibioUnitID = " + uibioUnitID);
            }
   
            return bRet;
        }

        public bool WBFGetEnrolledFingerIDs(
            string strUserName,
            string strDomainName,
            out UInt32 uiCount,
            out int[] lstFingers)
        {
            if (m_objLogger != null) m_objLogger.Trace("Entering WBFGetEnrolledFingerIDs()");

            bool bReturn = false;
            uiCount = 0;
            lstFingers = null;
            try
            {

            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting GetEnrolledFingersCount()");
            }
            return bReturn;
        }
        #endregion
        #region Log On/off API

        public void MapUserForWinLogon(string strCredentials)
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering MapUserForWinLogon()");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in MapUserForWinLogon(): " + ex.Message);
            }
            finally
            {
                 if (m_objLogger != null) 
                     m_objLogger.Trace("Exiting MapUserForWinLogon()");
            }
        }
        #endregion

        public void GetMapUserForWinLogonStatus(string strUserName, string strDomainName, out bool bEnabled)
        {
            bEnabled = false;
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering GetMapUserForWinLogonStatus()");
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in GetMapUserForWinLogonStatus(): " + ex.Message);
            }
            finally
            {
                 if (m_objLogger != null) 
                     m_objLogger.Trace("Exiting GetMapUserForWinLogonStatus()");
            }
        }

        /// <summary>
        ///Enable device light show
        /// </summary>
        /// <param name="bEnable">True for enabling;False for disabling</param>
        public void EnableLightShow(bool bEnable)
        {
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Entering EnableLightShow()");

                // Passes straight through to the client; exceptions are logged and dropped.
                m_client.EnableLightShow(bEnable);
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in EnableLightShow(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting EnableLightShow()");
            }

        }

        /// <summary>
        /// Get the flag for determining whether device light show is enabled.
        /// </summary>
        /// <returns>True for on;False for off</returns>
        public bool GetEnableLightShow()
        {
            bool result = false;
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Entering GetEnableLightShow()");

                // False when the client call throws.
                result = m_client.GetEnableLightShow();

            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetEnableLightShow(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetEnableLightShow()");
            }
            return result;
        }

        /// <summary>
        /// Apply a device light show configuration.
        /// </summary>
        /// <param name="xmlPath">SyraRia light show configuration file</param>
        public void SetLightShow(string xmlPath)
        {
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Entering SetLightShow()");

                // The configuration path goes to the client unchanged.
                m_client.SetLightShow(xmlPath);

            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in SetLightShow(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting SetLightShow()");
            }
        }

        public void RevertLightShow()
        {
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Entering RevertLightShow()");

                m_client.RevertLightShow();

            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in RevertLightShow(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting SetLightShow()");
            }
        }

        #region Login_By_FP
        public int GetWinBioEnabled(out bool bStatus,out UInt32 sourceType)
        {
            bStatus = false;
            sourceType = 0;
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Entering GetWinBioEnabled()");


            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetWinBioEnabled(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetWinBioEnabled()");
            }
            return 0;
        }

        public int GetWinBioLoginEnabled(out bool bStatus, out UInt32 sourceType)
        {
            bStatus = false;
            sourceType = 0;
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Entering GetWinBioLoginEnabled()");

            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetWinBioLoginEnabled(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetWinBioLoginEnabled()");
            }
            return 0;
        }

        public int GetWinBioDomainLoginEnabled(out bool bStatus, out UInt32 sourceType)
        {
            bStatus = false;
            sourceType = 0;
            try
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Entering GetWinBioDomainLoginEnabled()");

            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in GetWinBioDomainLoginEnabled(): " + ex.Message);
            }
            finally
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("Exiting GetWinBioDomainLoginEnabled()");
            }
            return 0;
        }
        #endregion

 #endregion

#region EventHandler

        public event OAEEventHandler OAEUpdates
        {
            // Synchronized makes each accessor lock this instance, so adding and removing handlers
            // of both events is serialized; raising them reads the delegate fields without that
            // lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_oaeEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_oaeEventHandler -= value;
            }
        }

        public event SensorStatusHandler SensorStatusUpdates
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_sensorStatusHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_sensorStatusHandler -= value;
            }
        }

        /// <summary>
        /// The sensor's callback: its event goes to the OAEUpdates subscribers, and a sensor arrival
        /// or removal to the SensorStatusUpdates subscribers as well.
        /// </summary>
        private void HandleSensorEvent(Lib.AFSSEvent clientEvent)
        {
            try
            {
                // Wraps the library event for subscribers; exceptions are caught here so none
                // propagate back into the client library's callback.
                OAEEvent objEvent = new OAEEvent(clientEvent);
                if (objEvent.EventType == eOAEEventType.OAE_Event_SensorDetected || objEvent.EventType == eOAEEventType.OAE_Event_SensorRemoved)
                    FireSensorStatusEvent(objEvent);
                FireTransactionEvent(objEvent);
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                    m_objLogger.Error("Exception Occured in HandleSensorEvent(): " + ex.Message);
            }
        }

        /// <summary>
        /// Invokes subscribers directly on the calling thread, unlike FireTransactionEvent, which
        /// marshals to the dispatcher.
        /// </summary>
        protected void FireSensorStatusEvent(OAEEvent data)
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Enter FireSensorStatusEvent()");
                if (this.m_sensorStatusHandler != null)
                {
                    this.m_sensorStatusHandler(data);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in FireSensorStatusEvent(): " + ex.Message);
            }
        }
        
        protected void FireTransactionEvent(OAEEvent data)
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Enter FireTransactionEvent()");
                

                // Everything for OAEUpdates, transaction results and raw sensor events alike,
                // passes through this switch.
                if (this.m_bHandleTransactionEvent)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Current Thread ID in FireTransactionEvent(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_objLogger.Trace("Current Thread Aprtment State in FireTransactionEvent(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                        try
                        {
                            if (m_Dispatcher != null)
                            {
                                m_objLogger.Trace("Dispatcher Thread ID in FireTransactionEvent(): " + this.m_Dispatcher.Thread.ManagedThreadId);
                                m_objLogger.Trace("Dispatcher Thread Aprtment State in FireTransactionEvent(): " + this.m_Dispatcher.Thread.GetApartmentState().ToString());
                            }
                            else
                                m_objLogger.Trace("Dispatcher Thread in FireTransactionEvent() is Dead");
                        }
                        catch (Exception ex)
                        {
                            m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                        }
                    }
                    // From any other thread the event is queued asynchronously on the captured
                    // dispatcher at Normal priority, and ThreadHandler raises it there; on the
                    // dispatcher's own thread it is raised at once.
                    if (m_Dispatcher.Thread != System.Threading.Thread.CurrentThread)
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("Invoke Required");
                        this.m_Dispatcher.BeginInvoke(DispatcherPriority.Normal, this.m_objthreadSwitchDelegate, data);
                    }
                    else
                    {
                        if (this.m_oaeEventHandler != null)
                        {
                            if (m_objLogger != null)
                                m_objLogger.Trace("Invoke NOT Required");
                            this.m_oaeEventHandler(data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in FireTransactionEvent(): " + ex.Message);
            }
        }

        private void ThreadHandler(object data)
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Enter ThreadHandler()");
                // Checks subscribers again because handlers may change between queueing and
                // running; the queued object is cast back to OAEEvent.
                if (this.m_oaeEventHandler != null)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Current Thread ID in ThreadHandler(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_objLogger.Trace("Current Thread Aprtment State in ThreadHandler(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                        try
                        {
                            if (m_Dispatcher != null)
                            {
                            m_objLogger.Trace("Dispatcher Thread ID in ThreadHandler(): " + this.m_Dispatcher.Thread.ManagedThreadId);
                            m_objLogger.Trace("Dispatcher Thread Aprtment State in ThreadHandler(): " + this.m_Dispatcher.Thread.GetApartmentState().ToString());
                            }
                            else
                                m_objLogger.Trace("Dispatcher Thread in ThreadHandler() is Dead");
                        }
                        catch (Exception ex)
                        {
                            m_objLogger.Trace("Exception Occured in Accessing Dispatcher Thread State: " + ex.Message);
                        }
                    }
                    this.m_oaeEventHandler((OAEEvent)data);
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in ThreadHandler(): " + ex.Message);
            }
        }

        private void TransactionHandler(CTransactionData objTransactionData)
        {
            try
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Entering TransactionHandler()");
                // Unsubscribes on arrival, so each transaction delivers one result here; removing
                // with a new delegate works because delegate equality compares target and method.
                this.m_objTransaction.TransactionEvent -= new TransactionDelegate(TransactionHandler);
                if (objTransactionData != null)
                {
                    if (m_objLogger != null)
                    {
                        m_objLogger.Trace("Current Thread ID in TransactionHandler(): " + System.Threading.Thread.CurrentThread.ManagedThreadId);
                        m_objLogger.Trace("Current Thread Aprtment State in TransactionHandler(): " + System.Threading.Thread.CurrentThread.GetApartmentState().ToString());
                    }
                    Type Typetemp = objTransactionData.GetType();
                    // Matches the data's runtime type against types resolved by name. The
                    // enrollment result is converted only when OAEUpdates has subscribers.
                    if (Typetemp == Type.GetType("SyraRia.OAE.Transactions.CEnrollmentTransactionData"))
                    {
                        if (m_oaeEventHandler != null)
                        {
                            OAEEvent objEvent = new OAEEnrollmentEvent((CEnrollmentTransactionData)objTransactionData);

                            // A duplicate-enrollment result re-subscribes, so the same enrollment
                            // can still deliver its next result.
                            if (objEvent.EventType == eOAEEventType.OAE_Event_Duplicate_Enrollment)
                                m_objTransaction.TransactionEvent += new TransactionDelegate(TransactionHandler);

                            FireTransactionEvent(objEvent);
                        }
                    }
                    else if (Typetemp == Type.GetType("SyraRia.OAE.Transactions.CAuthenticationTransactionData"))
                    {
                        if (m_objLogger != null)
                            m_objLogger.Trace("Authentication transaction CAuthenticationTransactionData recieved :- ");

                        // Authentication results are converted whether or not anyone subscribes;
                        // FireTransactionEvent then drops them when m_bHandleTransactionEvent is
                        // false.
                        OAEEvent objEvent = new OAEAuthenticationEvent((CAuthenticationTransactionData)objTransactionData);
                        FireTransactionEvent(objEvent);
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_objLogger != null)
                {
                    m_objLogger.Error("Exception in TransactionHandler() Details= " + ex.Message);
                    m_objLogger.Error("Exception in TransactionHandler() Source= " + ex.Source);
                    m_objLogger.Error("Exception in TransactionHandler() Inner Exception= " + ex.InnerException);
                    m_objLogger.Error("Exception in TransactionHandler() StackTrace= " + ex.StackTrace);
                }
            }
            finally
            {
                if (m_objLogger != null) 
                    m_objLogger.Trace("Exiting TransactionHandler()");
            }
        }

 #endregion

#region private function

        private void Init()
        {
            try
            {
                // Resets shared and instance state; because g_Instance is set to null here,
                // GetInstance stores the instance only after construction.
                g_Instance = null;
                m_Dispatcher = null;
                m_objthreadSwitchDelegate = null;
                m_objTransaction = null;
                m_bInitialized = false;
            }
            catch (Exception ex)
            {
                if (m_objLogger != null) 
                    m_objLogger.Error("Exception Occured in Init(): " + ex.Message);
            }
        }

        private bool InitSensor()
        {
            if (m_objLogger != null) 
                m_objLogger.Trace("Entering InitSensor()");

            Lib.AFSSSensorDescriptorList SensorList = null;
            // Only the first descriptor is used when several sensors are listed; an empty or null
            // list returns false and leaves the static fields untouched.
            m_client.GetSensorDescriptorList(out SensorList);

            if (SensorList != null && SensorList.Count > 0)
            {
                if (m_objLogger != null)
                    m_objLogger.Trace("SensorType=" + SensorList[0].SensorType
                                        + ", SensorID=" + SensorList[0].SensorID
                                        + ", DeviceVersion=" + SensorList[0].DeviceVersion.DeviceVersion
                                        + ", ProductVersion=" + SensorList[0].DeviceVersion.ProductVersion
                                        + ", IsSecureSensor=" + (SensorList[0].IsSecureSensor ? "true" : "false")
                                        + ", IsInternalDataStoreAvailable=" + SensorList[0].IsInternalDataStoreAvailable.ToString()
                                        + ", IsInternalDataStoreCorrupt=" + SensorList[0].IsInternalDataStoreCorrupt.ToString()
                                        + "");

                // The product ID comes from the descriptor's ProductVersion.
                m_SensorProductID = (int)SensorList[0].DeviceVersion.ProductVersion; 
                
                // Flash flags are updated only for these two product IDs, and others keep their
                // previous values; when the store is unavailable, the corrupt flag is not touched.
                if (m_SensorProductID == 9552 || m_SensorProductID == 5632)
                {
                    b_SensorHaveFlash = SensorList[0].IsInternalDataStoreAvailable;
                    if (SensorList[0].IsInternalDataStoreAvailable)
                    {
                        b_SensorFlashCorrupt = SensorList[0].IsInternalDataStoreCorrupt;
                        if (m_objLogger != null) 
                            m_objLogger.Trace("b_SensorFlashCorrupt = "+ b_SensorFlashCorrupt);
                    }
                }

                // This path stores false whatever IsSecureSensor says.
                m_IsSensorSecurity = false;
                // This name selects the sensor in every later PBA call.
                m_SensorName = SensorList[0].SensorName;
                if (m_objLogger != null)
                    m_objLogger.Trace(m_SensorName);
                return true;
            }

            if (m_objLogger != null) 
                m_objLogger.Trace("Exiting InitSensor()");

            return false;
        }

        string MD5_Hash(string str_md5_in)
        {
            // Returns the Base64 form of the MD5 digest of the text in the system default code
            // page; the 16-byte digest always gives 24 characters ending in '=='.
            System.Security.Cryptography.MD5 m_md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] data = System.Text.Encoding.Default.GetBytes(str_md5_in);
            byte[] result = m_md5Hasher.ComputeHash(data);
            return Convert.ToBase64String(result);
        }

        void DumpTemplate(Lib.AFSSTemplate tpl, string fileName, string msg)
        {
            FileStream fileStream = null;
            try
            {
                // Creates or truncates the file and writes the first TemplateSize bytes of
                // TemplateData; any error is shown in a message box prefixed with msg instead of
                // being thrown.
                fileStream = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite);
                BinaryWriter fw = new BinaryWriter(fileStream);
                fw.Write(tpl.TemplateData, 0, (int)tpl.TemplateSize);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(msg + ex.Message);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }
            }
        }

#endregion


    }
}
