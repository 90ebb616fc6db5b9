using Hevo.Core;
using Hevo.Core.Auth.V1;
using Hevo.Interface;
using Newtonsoft.Json;
using Product.FuturePro.UpdateHistory;
using Ths.Sdk;
using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>
    /// The sign-in's hand-over to the window processes, the settings file that gives each window
    /// its title bar, and the what's-new models read from the announcement service's JSON.
    /// </summary>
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
            var (token, userName, password) = (NewProtocol.CurrentToken, NewProtocol.UserName, NewProtocol.Password);
            try
            {
                AppService.AddService<IUserRecordHistoryService>(new UserRecordHistoryService());
                NewProtocol.CurrentToken = new AuthTokenV1
                {
                    AuthPublicKey = new AuthPublicKeyV1 { PublicKey = "key" },
                    Info = new AuthSessionV1 { UserID = "u1", SessionID = "s1", Account = "acct" },
                    AuthPassport = new AuthPassportV1 { IsDLFutureLevel2 = true },
                };
                NewProtocol.UserName = "name";
                NewProtocol.Password = "pwd";

                FutureProProduct.StoreSignIn();

                var stored = AppService.GetService<IUserRecordHistoryService>();
                var record = stored.GetAuthToken();
                Assert.Equal("key", AuthPublicKeyV1.LoadFromAuthCenterResponse(record.AuthPublicKey).PublicKey);
                var session = AuthSessionV1.LoadFromAuthCenterResponse(record.AuthSessionInfo);
                Assert.Equal(("u1", "s1", "acct"), (session.UserID, session.SessionID, session.Account));
                var passport = AuthPassportV1.LoadFromAuthCenterResponse(record.AuthPassport);
                Assert.True(passport.IsDLFutureLevel2);
                Assert.False(passport.IsZZFutureLevel2);
                Assert.Equal(Tuple.Create("name", "pwd"), stored.GetAccountInfo());
            }
            finally
            {
                AppService.AddService(history);
                (NewProtocol.CurrentToken, NewProtocol.UserName, NewProtocol.Password) = (token, userName, password);
            }
        }

        /// <summary>The shipped settings file declares the module's title bar as each window's title widget.</summary>
        [Fact]
        public void SettingsFileDeclaresTheTitleBarWidget()
        {
            var path = ProductInfo.Current.ConfigPath;
            try
            {
                ProductInfo.Current.Init(Path.Combine(AppContext.BaseDirectory, "Product.xml"));
                var title = Assert.Single(ProductInfo.Current.GetDeclaredWidgets(), w => w.Role == "Title");
                Assert.Equal($"Product.FuturePro.TitleBar.{nameof(TitleBar.TitleBarWidget)}, Product.FuturePro", title.Type);
            }
            finally
            {
                ProductInfo.Current.Init(path);
            }
        }

        /// <summary>
        /// An announcement as the service sends it: links, pop-up groups with their material and
        /// the fatigue setting; the parts it leaves out keep their defaults.
        /// </summary>
        [Fact]
        public void UpdateModelsReadTheAnnouncementJson()
        {
            const string json = @"[
              { ""Id"": ""7"", ""AdId"": ""a7"", ""StartTime"": ""1700000000"", ""EndTime"": ""1800000000"", ""Priority"": 2.5,
                ""FatigueSwitch"": ""1"", ""Fatiguedegree"": {}, ""RecInfo"": ""info"",
                ""Link"": { ""Url"": ""page"", ""OpenType"": 2 },
                ""NestingConfig_List"": [ { ""Data_Id"": ""d1"", ""Id"": ""n1"", ""PopList"": [
                  { ""Title"": ""t"", ""Content"": ""c"", ""CycleId"": ""3"", ""Material"": { ""Type"": ""pic"", ""Url"": ""p.gif"", ""Md5File"": ""m"", ""Size"": ""12"" } },
                  { ""Title"": ""no material"" } ] } ] },
              { ""Id"": ""8"" }
            ]";

            var models = JsonConvert.DeserializeObject<List<CurrentVersionUpdateModel>>(json);

            var full = models[0];
            Assert.Equal(("7", "a7", "1700000000", "1800000000", 2.5, "1"), (full.Id, full.AdId, full.StartTime, full.EndTime, full.Priority, full.FatigueSwitch));
            Assert.Equal(("page", 2), (full.Link.Url, full.Link.OpenType));
            Assert.NotNull(full.Fatiguedegree);
            var pops = Assert.Single(full.NestingConfig_List).PopList;
            Assert.Equal(("t", "c", "3"), (pops[0].Title, pops[0].Content, pops[0].CycleId));
            Assert.Equal(("pic", "p.gif", "m", "12"), (pops[0].Material.Type, pops[0].Material.Url, pops[0].Material.Md5File, pops[0].Material.Size));
            Assert.Null(pops[1].Material);

            var bare = models[1];
            Assert.NotNull(bare.Link);
            Assert.Null(bare.Link.Url);
            Assert.Empty(bare.NestingConfig_List);
            Assert.NotNull(bare.Fatiguedegree);
        }
    }
}
