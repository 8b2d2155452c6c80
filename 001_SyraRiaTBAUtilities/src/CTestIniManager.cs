using System;
using NUnit.Framework;

namespace SyraRia.TBAUtilities 
{     
    /// <summary>
    /// Test scenario of CTBAUtilities class Write function in CTBAUtilities.cs.
    /// We are testing: 
    ///     write ini file by using WritePrivateProfileString() 
    ///     into the specified ini file.
    /// </summary>
    [TestFixture]
    public class CTestIniManager
    {
        /// <summary>
        /// NUnit needs a public parameterless constructor to create the fixture.
        /// </summary>
        public CTestIniManager() { }
        
	    /// <summary>
	    /// Has no assertions, so it passes whenever Write does not throw, even with an empty
	    /// section name.
	    /// </summary>
	    [Test]
        public void Write()
        {
            // instantiation: SyraRia.TBAUtilities.CTBAUtilities
            CTBAUtilitiesFactory ctbaFactory = new CTBAUtilitiesFactory();            
            IDBTBAUtilities ctbauit = ctbaFactory.GetInstance();
            
            // good scenario
            string pchSection = "EnrollSetup";
            string pchKeyName = "Setup";
            string pchValue = "Robin 0";
            ctbauit.Write(pchSection, pchKeyName, pchValue);

            // bad scenario: overload
            pchSection = "";
            pchKeyName = "Setup1";
            pchValue = "Robin 1";
            ctbauit.Write(pchSection, pchKeyName, pchValue);
        }

        // ignored because of an exception --
        // create the initial file first
        [Test, Ignore("depends on what the ini file already holds")]
        public void Read()
        {
            // instantiation: SyraRia.TBAUtilities.CTBAUtilities
            CTBAUtilitiesFactory ctbaFactory = new CTBAUtilitiesFactory();            
            IDBTBAUtilities ctbauit = ctbaFactory.GetInstance();

            // 1st test
            string pchSection = "EnrollSetup";
            string pchKeyName = "Setup";
            string pchFileName = "";
            
            // The expected values depend on what the ini file already holds, which is why this
            // test is ignored.
            ctbauit.Read(pchSection, pchKeyName, ref pchFileName);
            
            Assert.AreEqual("Robin 1", pchFileName);
                
            // 2nd not real unit test because can't confirm the return value
            try
            {
                pchSection = "EnrollSetup";
                pchKeyName = "Setup1";
                pchFileName = "";
                ctbauit.Read(pchSection, pchKeyName, ref pchFileName);                
            	Assert.AreNotEqual("", pchFileName);
            }
            catch (Exception) 
            {
                // Should not happen.
            }
        }

        [Test, Ignore("needs drive G:")]
        public void MakeFile()
        {
            // instantiation: SyraRia.TBAUtilities.CTBAUtilities
            CTBAUtilitiesFactory ctbaFactory = new CTBAUtilitiesFactory();            
            IDBTBAUtilities ctbauit = ctbaFactory.GetInstance();
            // Uses an absolute path on a fixed drive, so it can only run on a machine that has
            // that drive.
            string fileName = @"G:\Logging\Test.ini";
            ctbauit.MakeIniFile(fileName);
        }

        // GetDataDirPath() not tested (private)
        public void GetDataDirPath()
        {
        }
    }

}
