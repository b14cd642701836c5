/*
 * Round-trips three helpers: credential sealing through EncryptionHelper, file-name checking
 * through FileHelpers, and a TaskSchedule through XmlSerializer.
 */
using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using Microsoft.Win32.TaskScheduler;
using ScanWinUi.Components.TaskScheduler;
using WELVAVEX.Common.Utilities.Helpers;
using Xunit;

namespace ScanWinViewer.Tests
{
    public class RulesTests
    {
        [Fact]
        public void CredentialsComeBackFromTheirEncryptedFormAndOtherStringsFail()
        {
            // The password holds a line break, which survives because DecryptCredentials splits
            // the opened text at the first line break only.
            string encrypted = EncryptionHelper.EncryptCredentials(new NetworkCredential("dave", "p@ss\nword"));

            Assert.DoesNotContain("dave", encrypted);
            var credential = EncryptionHelper.DecryptCredentials(encrypted);
            Assert.Equal("dave", credential.UserName);
            Assert.Equal("p@ss\nword", credential.Password);

            // "dave" is valid base64 but decodes to 3 bytes, under the 28 of nonce and tag, so the
            // length check throws; the 40 zero bytes pass that check and fail AES-GCM's tag check
            // instead.
            Assert.ThrowsAny<Exception>(() => EncryptionHelper.DecryptCredentials("dave"));
            Assert.ThrowsAny<Exception>(() => EncryptionHelper.DecryptCredentials(Convert.ToBase64String(new byte[40])));
        }

        [Fact]
        public void ValidateBaseFileNameTakesAUsableNameOnly()
        {
            Assert.True(FileHelpers.ValidateBaseFileName(Path.Combine(Path.GetTempPath(), "Devices.xlsx")));
            // The temp path ends in a separator, so its last part is empty and the name is
            // refused.
            Assert.False(FileHelpers.ValidateBaseFileName(Path.GetTempPath()));
            // Windows drops a trailing dot, so a name ending in one is refused.
            Assert.False(FileHelpers.ValidateBaseFileName(Path.Combine(Path.GetTempPath(), "Devices.")));
        }

        [Fact]
        public void TaskScheduleComesBackWholeFromXml()
        {
            var schedule = new TaskSchedule("Nightly", DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, new DateTime(2026, 12, 14, 22, 0, 0),
                1, 2, new DateTime(2027, 12, 14), @"C:\Scans", "Scan.bat", "dave", null);
            var serializer = new XmlSerializer(typeof(TaskSchedule));
            var writer = new StringWriter();
            serializer.Serialize(writer, schedule);

            var read = (TaskSchedule)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal("Nightly", read.Description);
            Assert.Equal(schedule.DaysOfTheWeek, read.DaysOfTheWeek);
            Assert.Equal(schedule.StartTime, read.StartTime);
            Assert.Equal(2, read.HourlyDuration);
            Assert.Equal(schedule.ExpiryDate, read.ExpiryDate);
            Assert.Equal("Scan.bat", read.BatchName);
            Assert.Equal("dave", read.Username);
        }
    }
}
