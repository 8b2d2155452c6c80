/*
 * Tests the website-logon datastore singleton. A second import of the same user replaces the
 * first, with name and domain matched regardless of case. Import refuses to touch a store file it
 * cannot read. Each test uses a new name or deletes the file it wrote.
 */
using System;
using System.IO;
using NUnit.Framework;
using SyraRia.TBAUtilities;
using SyraRia.WDS;

namespace SyraRia.Tests.WDS
{
    [TestFixture]
    public class CWebsiteLogOnDatastoreTests
    {
        [Test]
        public void ImportedUserReplacesSameAccountAndIsFound()
        {
            string name = "wds" + Guid.NewGuid().ToString("N");
            CWebsiteLogOnDatastore.GetInstance().ImportProfile(new WDSUser { Name = name, Domain = "DOM", IsWebLogOnActive = 1 });
            // The name is upper case and the domain lower case, yet it replaces the first import:
            // the lookup below finds value 2 under the original spelling.
            Assert.AreEqual(1, CWebsiteLogOnDatastore.GetInstance().ImportProfile(new WDSUser { Name = name.ToUpper(), Domain = "dom", IsWebLogOnActive = 2 }));

            WDSUser found = null;
            Assert.AreEqual(1, CWebsiteLogOnDatastore.GetInstance().GetUser(name, "DOM", ref found));
            Assert.AreEqual(2, found.IsWebLogOnActive);
            // The same name under another domain is not found and gives 0.
            Assert.AreEqual(0, CWebsiteLogOnDatastore.GetInstance().GetUser(name, "OTHER", ref found));
            // Importing null returns 1.
            Assert.AreEqual(1, CWebsiteLogOnDatastore.GetInstance().ImportProfile(null));
        }

        [Test]
        public void ImportLeavesAStoreThatCannotBeReadUntouched()
        {
            string dir = "";
            CDBUtilities.GetInstance().GetDataDirPath(ref dir);
            string file = dir + "SyraRia.wds";
            byte[] unreadable = System.Text.Encoding.ASCII.GetBytes("written under another key");
            try
            {
                File.WriteAllBytes(file, unreadable);
                // With an unreadable file the import returns 0 and leaves the bytes unchanged. The
                // finally block then deletes the file.
                Assert.AreEqual(0, CWebsiteLogOnDatastore.GetInstance().ImportProfile(new WDSUser { Name = "wdsnew", Domain = "DOM", IsWebLogOnActive = 1 }));
                CollectionAssert.AreEqual(unreadable, File.ReadAllBytes(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
