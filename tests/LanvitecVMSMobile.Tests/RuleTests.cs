using System;
using System.Globalization;
using System.Security.Cryptography;
using AndroidHost;
using Lanvitec.Security.Encryption.AES;
using Lanvitec.VMS.Mobile;
using Xunit;

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// The rules the login jobs rest on: the encryption of what is sent or kept, the calls that
    /// need a session, and a server that can't be reached.
    /// </summary>
    public class RuleTests : AppSession
    {
        [Fact]
        public void AesNeedsTheSameKeyAndPostfixToReadBack()
        {
            SSAES aes = new SSAES();

            string StrFirst = aes.Encrypt("123456", "KEY", "pass1234ref");
            string StrSecond = aes.Encrypt("123456", "KEY", "pass1234ref");

            // The two outputs for the same input differ, so encryption varies from call to call,
            // yet each output still decrypts with the same key and postfix.
            Assert.NotEqual(StrFirst, StrSecond);
            Assert.Equal("123456", aes.Decrypt(StrSecond, "KEY", "pass1234ref"));
            // Another postfix is another key: the padding check refuses it, except about once in
            // 256 tries when the wrong bytes happen to end in valid padding.
            string StrWrong;
            try
            {
                StrWrong = aes.Decrypt(StrFirst, "KEY", "otherref");
            }
            catch (CryptographicException)
            {
                // A thrown padding error counts as a failed read, the same as getting back the
                // wrong plaintext.
                StrWrong = null;
            }
            Assert.NotEqual("123456", StrWrong);
        }

        [Fact]
        public void LoggedCallWithoutSessionIsNotSent()
        {
            // Only the app is started, with no login, so the summary call has no session.
            StartApp();
            bool IsCompleted = false;

            SSWebServiceSummary web = new SSWebServiceSummary();
            web.OnCompleted += () => IsCompleted = true;
            web.Start();
            // Even after the host has run for 500, OnCompleted has not fired.
            Host.RunFor(500);

            Assert.False(IsCompleted);
        }

        [Fact]
        public void TransferAmountOnACommaDecimalPhoneReachesTheServerUnchanged()
        {
            OpenMenu();
            CultureInfo culture = CultureInfo.CurrentCulture;
            SSWebServiceSubmitDealerTransfer web;
            // Only the constructor runs under de-DE, where the decimal separator is a comma. The
            // finally puts the old culture back even if construction throws, so later tests keep
            // theirs.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                web = new SSWebServiceSubmitDealerTransfer(Server.State.GetDealer("D1004").DealerID, 0.50m);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            bool IsCompleted = false;
            web.OnCompleted += () => IsCompleted = true;
            web.Start();

            Assert.True(Host.RunUntil(() => IsCompleted));
            Assert.True(web.Successful, web.Status);
            // D1004's balance of exactly 0.50 shows that the amount reached the server with its
            // value intact.
            Assert.Equal(0.50m, Server.State.GetDealer("D1004").Balance);
        }

        [Fact]
        public void UnreachableServerShowsTheTransportErrorAndStays()
        {
            StartApp();
            Host.Tap("Forgot Password");
            WaitPage<frmForgotPassword>();
            // The server is shut down after the page is already open, so only the submit meets the
            // dead connection.
            Server.Dispose();

            Host.Type("txtNumber", "0123456701");
            Host.Tap("cmdSubmit");

            HostAlert alert = WaitAlert();
            // The alert must carry some text other than the success message, and the page must not
            // move on.
            Assert.NotEqual("Successfully submitted", alert.Message);
            Assert.NotEqual("", alert.Message);
            Assert.IsType<frmForgotPassword>(Host.CurrentPage);
        }
    }
}
