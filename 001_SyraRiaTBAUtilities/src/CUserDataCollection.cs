using System;
using System.Collections;
using System.Windows.Forms;
using NLog;

namespace SyraRia.TBAUtilities
{
    /// <summary>
    /// List of CUserData in insertion order; AddUser does no lookup, so the same user can be added
    /// twice.
    /// </summary>
    public class CUserDataCollection
    {
        private ArrayList m_lstUsers = null;
        private Logger m_objlogger;

        public CUserDataCollection()
        {
            m_lstUsers = new ArrayList();
            try
            {
                m_objlogger = LogManager.GetLogger("SyraRia.TBAUtilities.log");
            }
            catch (Exception)
            {
                m_objlogger = null;
            }
        }
        /*
        * INPUT: None 
        * DESCRIPTION: It is the indxer of the User object.
        * OUTPUT: returns the user object on the given location
        */
        public CUserData this[int i]
        {
            get
            {
                // An index outside 0 to GetLength()-1 throws ArgumentOutOfRangeException from
                // ArrayList.
                return (CUserData)m_lstUsers[i];
            }
        }
        /*
         * INPUT: User object to insert 
         * DESCRIPTION: It add the user object into the collection
         * OUTPUT: returns the status of the operation
         */
        public int AddUser(CUserData objUser)
        {
            // Returns 1 when added and 0 when objUser is null; a user with a null or empty name or
            // domain throws instead of returning 0.
            int iResult = 0;
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            if (objUser != null)
            {
                if (IsValidUser(objUser.UserName, objUser.DomainName) == 1)
                {
                    m_lstUsers.Add(objUser);
                    iResult = 1;
                }
                else
                {
                    if (m_objlogger != null)
                    {
                        m_objlogger.Trace("Before throwing the ArgumentException exception");
                    }
                    throw new ArgumentException("Parameters are either null or in bad format");
                }
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return iResult;
        }
        /*
         * INPUT: None 
         * DESCRIPTION: It returns the length of the collection (numbers of user in the collection)
         * OUTPUT: returns the length of the collection
         */
        public int GetLength()
        {
            return m_lstUsers.Count;
       }
        /*
         * INPUT: username and domain name
         * DESCRIPTION: It checks the user name and domain names are valid or not
         * OUTPUT: returns 1 if the params are valid; otherwise returns zero
         */
        protected int IsValidUser(string strUserName, string strDomain)
        {
            int iResult = 0;
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Entering");
            }
            // Both name and domain must be non-null and non-empty; whitespace-only strings pass.
            if(strUserName != null && strDomain != null)
            if (strUserName != "" && strDomain != "")
            {
                iResult = 1;
            }
            if (m_objlogger != null)
            {
                m_objlogger.Trace("Exiting");
            }
            return iResult;
        }
    }

}
