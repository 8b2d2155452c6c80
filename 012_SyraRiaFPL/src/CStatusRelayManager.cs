/*
 * Holds a single CStatus, which starts as the constructor's value and is replaced by each Set
 * call. Set logs before and after the assignment.
 */
using System.Windows.Forms;

using FingerPrintLibraryDotNetForm;
using TSLogAdapter;
using SyraRia.FPL;

namespace SyraRia.FPL
{
    class
        CStatusRelayManager
    {
        // Member variable that indicates current status
        CStatus m_Status;

        //logger variable
        TSLogNet m_objLogger = new TSLogNet("SyraRiaFPL");

        // Sets current status
        public void Set(CStatus Status)
        {

            m_objLogger.Trace("Entering CStatusRelayManager::Set");

            m_Status = Status;

            m_objLogger.Trace("Exiting CStatusRelayManager::Set");
        }


        //Default contructor
        public CStatusRelayManager(CStatus status)
        {
            m_Status = status;
        }
    }
}
