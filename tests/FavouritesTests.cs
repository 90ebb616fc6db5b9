using Hevo.Core.Auth.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Product.FuturePro;
using Ths.Sdk;
using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>
    /// These tests move the program's folder (where the DIY files live) to a temporary one, which
    /// the whole process sees, so they run alone.
    /// </summary>
    [CollectionDefinition("FuturesDiyFiles", DisableParallelization = true)]
    public class FuturesDiyFilesCollection
    {
    }

    /// <summary>
    /// The DIY page's files: the layout of each saved template, and the list of the user's
    /// templates, kept under users/{account}/FuturesDiy in the program's folder.
    /// </summary>
    [Collection("FuturesDiyFiles")]
    public class FavouritesTests
    {
        private const string BaseDirectoryKey = "APP_CONTEXT_BASE_DIRECTORY";

        /// <summary>Runs the test with the program's folder in a new temporary folder and an account signed in.</summary>
        private static void InTempFolder(Action<string> test)
        {
            var baseDirectory = AppContext.GetData(BaseDirectoryKey);
            var token = NewProtocol.CurrentToken;
            var temp = Directory.CreateTempSubdirectory("favourites").FullName + Path.DirectorySeparatorChar;
            try
            {
                AppContext.SetData(BaseDirectoryKey, temp);
                NewProtocol.CurrentToken = new AuthTokenV1 { Info = { Account = "acct" } };
                test(temp);
            }
            finally
            {
                AppContext.SetData(BaseDirectoryKey, baseDirectory);
                NewProtocol.CurrentToken = token;
                Directory.Delete(temp, true);
            }
        }

        [Fact]
        public void A_template_layout_is_written_read_back_and_deleted_by_its_id()
        {
            InTempFolder(temp =>
            {
                var manager = FuturesDiyLayoutManager.GetInstance();
                // FuturesDiyLayoutJson is read from a WPF tab, so the test writes its data part
                // under the same name, as the file holds it.
                var data = new FuturesDiyLayoutJsonData
                {
                    LockStatus = bool.TrueString,
                    Containers = new List<FuturesDiyContainerJsonData>
                    {
                        new FuturesDiyContainerJsonData
                        {
                            Security = "IF2406|IndexFuture",
                            Left = "40",
                            WidgetList = new List<FuturesDiyWidgetJsonData> { new FuturesDiyWidgetJsonData { Name = "DiyBidAskBoard", Config = "cfg" } }
                        }
                    }
                };

                manager.WriteJson(JsonConvert.SerializeObject(new { data }), "t1");
                var read = JObject.Parse(manager.ReadJson("t1"))["data"].ToObject<FuturesDiyLayoutJsonData>();

                Assert.Equal(bool.TrueString, read.LockStatus);
                var container = Assert.Single(read.Containers);
                Assert.Equal(("IF2406|IndexFuture", "40"), (container.Security, container.Left));
                Assert.Equal(("DiyBidAskBoard", "cfg"), (container.WidgetList[0].Name, container.WidgetList[0].Config));
                Assert.Single(Directory.GetFiles(temp, "t1.json", SearchOption.AllDirectories));

                manager.DeleteLayoutFile("t1");
                Assert.Equal(string.Empty, manager.ReadJson("t1"));
                // Deleting a file that is gone is no error.
                manager.DeleteLayoutFile("t1");
            });
        }

        [Fact]
        public void The_template_list_round_trips_and_a_file_that_is_not_json_is_handed_back_as_written()
        {
            InTempFolder(temp =>
            {
                var manager = FuturesDiyTemplateManager.GetInstance();
                Assert.Equal(string.Empty, manager.ReadJson());

                var templates = new List<DiyTemplateItem> { new DiyTemplateItem("a", "趋势", 1, "u1"), new DiyTemplateItem("b", "盘口", 1, "") };
                manager.WriteJson(JsonConvert.SerializeObject(new FuturesDiyTemplateJson(templates)));
                var read = JsonConvert.DeserializeObject<FuturesDiyTemplateJson>(manager.ReadJson()).data;
                Assert.Equal(new[] { ("趋势", "u1", "a"), ("盘口", "", "b") }, read.Select(r => (r.Name, r.Url, r.LayoutID)));

                // The managers keep text and parse nothing: the page's parse is what refuses it.
                manager.WriteJson("{ not json");
                Assert.Equal("{ not json", manager.ReadJson().TrimEnd());
                Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<FuturesDiyTemplateJson>(manager.ReadJson()));
            });
        }
    }
}
