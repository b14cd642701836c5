using System;
using System.IO;
using System.Net;
using WELVAVEX.Common.Utilities.Helpers;
using Xunit;

namespace ScanWinViewer.Tests
{
    public class RulesTests
    {
        [Fact]
        public void CredentialsComeBackFromTheirEncryptedFormAndOtherStringsFail()
        {
            string encrypted = EncryptionHelper.EncryptCredentials(new NetworkCredential("dave", "p@ss\nword"));

            Assert.DoesNotContain("dave", encrypted);
            var credential = EncryptionHelper.DecryptCredentials(encrypted);
            Assert.Equal("dave", credential.UserName);
            Assert.Equal("p@ss\nword", credential.Password);

            Assert.ThrowsAny<Exception>(() => EncryptionHelper.DecryptCredentials("dave"));
            Assert.ThrowsAny<Exception>(() => EncryptionHelper.DecryptCredentials(Convert.ToBase64String(new byte[40])));
        }

        [Fact]
        public void ValidateBaseFileNameTakesAUsableNameOnly()
        {
            Assert.True(FileHelpers.ValidateBaseFileName(Path.Combine(Path.GetTempPath(), "Devices.xlsx")));
            Assert.False(FileHelpers.ValidateBaseFileName(Path.GetTempPath()));
            Assert.False(FileHelpers.ValidateBaseFileName(Path.Combine(Path.GetTempPath(), "Devices.")));
        }
    }
}
