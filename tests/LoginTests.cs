/*
 * Checks that FutureProProduct.StoreSignIn puts the current token, user name and password into the
 * registered IUserRecordHistoryService, and that each stored auth part reads back through its
 * type's LoadFromAuthCenterResponse. The global service, token and credentials are saved first and
 * restored in finally.
 */
using Hevo.Core;
using Hevo.Core.Auth.V1;
using Hevo.Interface;
using Ths.Sdk;
using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>The sign-in's hand-over to the window processes.</summary>
    [Collection("AppService")]
    public class LoginTests
    {
        /// <summary>
        /// After a sign-in the data process stores the session; a window process rebuilds the
        /// token from the stored auth-centre answers as FutureProBuProduct does.
        /// </summary>
        [Fact]
        public void SignInStoresTheSessionThatAWindowProcessRebuilds()
        {
            var history = AppService.GetService<IUserRecordHistoryService>();
            // NewProtocol and AppService are process-wide, so their values are kept here for the
            // finally block.
            var (token, userName, password) = (NewProtocol.CurrentToken, NewProtocol.UserName, NewProtocol.Password);
            try
            {
                // A fresh history service means the record read below can only come from this
                // sign-in.
                AppService.AddService<IUserRecordHistoryService>(new UserRecordHistoryService());
                NewProtocol.CurrentToken = new AuthTokenV1
                {
                    AuthPublicKey = new AuthPublicKeyV1 { ErrorMessage = "key" },
                    Info = new AuthSessionV1 { UserID = "u1", SessionID = "s1", Account = "acct" },
                    AuthPassport = new AuthPassportV1 { IsDLFutureLevel2 = true },
                };
                NewProtocol.UserName = "name";
                NewProtocol.Password = "pwd";

                // Runs after the token and credentials are set, since what it stores is what they
                // hold at this point.
                FutureProProduct.StoreSignIn();

                var stored = AppService.GetService<IUserRecordHistoryService>();
                var record = stored.GetAuthToken();
                Assert.Equal("key", AuthPublicKeyV1.LoadFromAuthCenterResponse(record.AuthPublicKey).ErrorMessage);
                var session = AuthSessionV1.LoadFromAuthCenterResponse(record.AuthSessionInfo);
                Assert.Equal(("u1", "s1", "acct"), (session.UserID, session.SessionID, session.Account));
                var passport = AuthPassportV1.LoadFromAuthCenterResponse(record.AuthPassport);
                Assert.True(passport.IsDLFutureLevel2);
                // IsZZFutureLevel2 was never set, so it must read back false while
                // IsDLFutureLevel2 reads true: each flag survives on its own.
                Assert.False(passport.IsZZFutureLevel2);
                Assert.Equal(Tuple.Create("name", "pwd"), stored.GetAccountInfo());
            }
            finally
            {
                AppService.AddService(history);
                (NewProtocol.CurrentToken, NewProtocol.UserName, NewProtocol.Password) = (token, userName, password);
            }
        }
    }
}
