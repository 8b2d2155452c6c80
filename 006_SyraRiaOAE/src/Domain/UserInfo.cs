/*
 * Holds a user's name, domain name and a list of finger types as plain read-write properties, each
 * backed by a field that starts as an empty string or empty list instead of null.
 */
using System;
using System.Collections.Generic;

namespace SyraRia.OAE.Domain
{
    public class UserInfo
    {

        private string userName = String.Empty;        

        private string domainName = String.Empty;        

        private List<eFingerType> fingerIndexList = new List<eFingerType>();        

        public string UserName
        {
            get
            {
                return userName;
            }
            set 
            {
                userName = value;
            }
        }

        public string DomainName
        {
            get
            {
                return domainName;
            }
            set
            {
                domainName = value;
            }
        }

        public List<eFingerType> FingerIndexList
        {
            get
            {
                return fingerIndexList;
            }
            // The setter stores the given reference as is, so null can replace the empty list, and
            // the getter hands out that same list object for callers to change.
            set
            {
                fingerIndexList = value;
            }
        }
    }
}
