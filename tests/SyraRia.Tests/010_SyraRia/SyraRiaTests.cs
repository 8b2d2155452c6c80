/*
 * Tests the main program's data directly. Web shortcuts are added, edited through their accounts
 * and deleted, and each step is checked on a freshly built list. Macros are keyed to fingers. The
 * product type and trial days are read from a trial file whose earlier contents are restored
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NUnit.Framework;
using SyraRia.Controls.Hand;
using SyraRia.Data;
using SyraRia.Util;
using TrueAPIAdapter;

namespace SyraRia.Tests.Main
{
    /// <summary>
    /// The main program's data under its screens (010): the quick-launch list, the finger macros and
    /// the licence state read from the biometric service.
    /// </summary>
    [TestFixture]
    public class SyraRiaTests
    {
        private static ShortcutItem Listed(Uri uri)
        {
            // A new ShortcutItemList is built on each call, so changes made elsewhere are seen.
            // SingleOrDefault gives null when nothing matches and throws when two items match.
            return new ShortcutItemList().SingleOrDefault(i => i.Uri == uri);
        }

        [Test]
        public void WebShortcutIsKeptWithItsAccountsAndDeleted()
        {
            Uri site = new Uri("http://shop.example.org/");
            ShortcutItemList list = new ShortcutItemList();
            Assert.IsTrue(list.AddUserWebShortcut(site, "Shop", ShortcutKind.Shopping, "ann", "pw1", null));
            // A second add for the same URI returns false, and the first title and kind stay.
            Assert.IsFalse(list.AddUserWebShortcut(site, "Shop again", ShortcutKind.Social, "", "", null));
            ShortcutItem item = Listed(site);
            Assert.AreEqual("Shop", item.Title);
            Assert.AreEqual(ShortcutKind.Shopping, item.Kind);
            int ann = item.DefaultCardRefNum;

            // A second account, as the website log on gives it to the service.
            TA_Shortcut data = TrueAPIService.GetShortcuts().Single(s => s.UniqueID == item.UniqueID);
            int bob = TrueAPIService.NewWebcardID();
            data.Webcards.Add(new TA_Webcard { ID = bob, Username = "bob", Password = "pw3" });
            // The account is written straight to the service, so only a freshly built list shows
            // it.
            TrueAPIService.SetShortcut(data);

            item = Listed(site);
            item.ChangeDefaultCard(bob);
            item.UpdatePassword(ann, "pw2");
            item = Listed(site);
            Assert.IsTrue(item.HasMultipleCards());
            Assert.AreEqual("bob", item.Username);
            // ChangeDefaultCard made the second account the default, and UpdatePassword changed
            // only the first account's password.
            Assert.AreEqual("pw2", item.Password(ann));

            item.DeleteCard(bob);
            item.CreateOrUpdateIdentity("anne", null);
            item = Listed(site);
            // After the second account is deleted, only the first card ID is left. Its username
            // became "anne" and its password stayed "pw2".
            Assert.AreEqual(new List<int> { ann }, item.CardIDs);
            Assert.AreEqual("anne", item.DefaultUsername);
            Assert.AreEqual("pw2", item.RealDefaultPassword);

            Assert.IsTrue(item.Delete());
            Assert.IsNull(Listed(site));
            // The list built at the start is checked too: it no longer contains the deleted item.
            CollectionAssert.DoesNotContain(list, item);
        }

        [Test]
        public void ShortcutPutOnFingersIsListedThereUntilDeleted()
        {
            Uri site = new Uri("http://news.example.org/");
            ShortcutItemList list = new ShortcutItemList();
            list.AddUserWebShortcut(site, "News", ShortcutKind.NewsMedia, "", "", null);
            ShortcutItem item = list.Single(i => i.Uri == site);
            ShortcutItem.TrueAPI.CreateMacro(FingerType.RightIndex, item);
            ShortcutItem.TrueAPI.CreateMacro(FingerType.LeftThumb, item);

            // A finger lists the macros keyed to it by the shortcut's URI string.
            CollectionAssert.Contains(ShortcutItem.TrueAPI.Macros.Where(m => m.Value == FingerType.RightIndex).Select(m => m.Key), item.Uri.ToString());
            // MacroFinger combines every finger that has a macro as flags, here RightIndex |
            // LeftThumb.
            Assert.AreEqual(FingerType.RightIndex | FingerType.LeftThumb, Listed(site).MacroFinger);

            ShortcutItem.TrueAPI.DeleteMacro(FingerType.RightIndex, item.Uri);
            // Deleting the RightIndex macro leaves only LeftThumb.
            Assert.AreEqual(FingerType.LeftThumb, ShortcutItem.TrueAPI.MacroFinger(item.UriString));
        }

        [Test]
        public void ProductTypeAndTrialDaysAreTheServicesAndNoSerialActivates()
        {
            // The service's trial record (the stand-in's fixed place); what was there is put back.
            string trial = "/var/lib/syraria.biolayer/trial";
            // Null marks that there was no file, so the finally block deletes the file instead of
            // rewriting it.
            string kept = File.Exists(trial) ? File.ReadAllText(trial) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(trial));
            // A 32-byte buffer for the product info. Length is passed by reference and reused by
            // every call.
            byte[] info = new byte[32];
            int length = info.Length;
            try
            {
                File.Delete(trial);
                Assert.AreEqual(BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_UNACTIVATED, (BioLayConvert.TS_PRODUCT_TYPE)BioLayConvert.GetProductType(info, ref length));
                // With no trial file, the product is unactivated and no trial days are left.
                Assert.AreEqual(0u, BioLayConvert.GetLeftTrialTime());

                File.WriteAllText(trial, DateTimeOffset.UtcNow.AddDays(-10).ToUnixTimeSeconds().ToString());
                Assert.AreEqual(BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL, (BioLayConvert.TS_PRODUCT_TYPE)BioLayConvert.GetProductType(info, ref length));
                // The file holds a start time as Unix seconds 10 days ago, so 30 − 10 = 20 days
                // remain.
                Assert.AreEqual(20u, BioLayConvert.GetLeftTrialTime());

                byte[] serial = Encoding.ASCII.GetBytes("ABCDE-12345-FGHIJ-67890-KLMNO");
                // A nonzero result is expected from this serial, and the product stays a trial.
                Assert.AreNotEqual(0u, BioLayConvert.UpdateSerialInfo(serial, (uint)serial.Length));
                Assert.AreEqual(BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL, (BioLayConvert.TS_PRODUCT_TYPE)BioLayConvert.GetProductType(info, ref length));

                // Expired after 30 days, and when the start lies ahead (a clock set back).
                foreach (int days in new[] { -40, 5 })
                {
                    // −40 puts the start 40 days back, beyond 30. +5 puts it 5 days ahead. Both
                    // read as expired with 0 days.
                    File.WriteAllText(trial, DateTimeOffset.UtcNow.AddDays(days).ToUnixTimeSeconds().ToString());
                    Assert.AreEqual(BioLayConvert.TS_PRODUCT_TYPE.TS_PRODUCT_TRIAL_EXPIRED, (BioLayConvert.TS_PRODUCT_TYPE)BioLayConvert.GetProductType(info, ref length));
                    Assert.AreEqual(0u, BioLayConvert.GetLeftTrialTime());
                }
            }
            finally
            {
                if (kept == null) File.Delete(trial); else File.WriteAllText(trial, kept);
            }
        }
    }
}
