/*
 * Tests the FPL datastore singleton. A user's GUID and locked item are committed and found again
 * among all users' information. A store file that cannot be read is left as it was when a new user
 * is created. An empty user name is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NUnit.Framework;
using SyraRia.FPLDS;
using SyraRia.TBAUtilities;

namespace SyraRia.Tests.FPLDS
{
    [TestFixture]
    public class FplDataStoreJobTests
    {
        [Test]
        public void GuidsAndLockedItemsReadBackFromFile()
        {
            CFPLDataStore ds = CFPLDataStore.GetInstance();
            string name = "gina@jobs", guid = Guid.NewGuid().ToString(), path = @"C:\locked\" + guid;
            FPLUser user = null;
            // GetUser returns 1 for a name not stored yet.
            Assert.AreEqual(1, ds.GetUser(name, ref user));
            Assert.AreEqual(1, ds.ImportUserGuid(name, new List<string> { guid }));
            // GetUser is fetched again after the GUID import, and the item is added to that object
            // before Commit.
            ds.GetUser(name, ref user);
            user.AddItem(path);
            Assert.AreEqual(1, ds.Commit());

            FPLUsersCollection all;
            ds.GetAllUsersInfo(out all);
            FPLUser stored = all.lstobjUser.Find(u => u.strUserName == name);
            CollectionAssert.Contains(stored.strListUserGuid, guid);
            Assert.IsTrue(stored.objLockedItems.Exists(i => i.strItemPath == path));
        }

        [Test]
        public void NewUserLeavesAStoreThatCannotBeReadUntouched()
        {
            string dir = "";
            CDBUtilities.GetInstance().GetDataDirPath(ref dir);
            string file = dir + "SyraRia.fplds";
            byte[] unreadable = System.Text.Encoding.ASCII.GetBytes("written under another key");
            try
            {
                // The file is overwritten with bytes the store cannot read, and the finally block
                // deletes it, so later tests start without a store.
                File.WriteAllBytes(file, unreadable);
                FPLUser user = null;
                // A new unique name makes GetUser create a user, but the unreadable file must stay
                // byte for byte the same.
                CFPLDataStore.GetInstance().GetUser("new" + Guid.NewGuid().ToString("N") + "@jobs", ref user);
                CollectionAssert.AreEqual(unreadable, File.ReadAllBytes(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void EmptyUserNameRefused()
        {
            FPLUser user = null;
            // An empty name gives −1 and leaves the user null.
            Assert.AreEqual(-1, CFPLDataStore.GetInstance().GetUser("", ref user));
            Assert.IsNull(user);
        }
    }
}
