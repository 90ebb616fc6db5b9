using System.IO;
using Ths.Sdk;

namespace Product.FuturePro.Option;

/// <summary>
/// Keeps the option page's settings: the order of the exchanges in the exchange popups, shared by
/// every open popup and saved for the signed-in user, and the tab each window's option page shows.
/// </summary>
public class OptionPageConfigManager
{
    private static readonly Lazy<OptionPageConfigManager> _instance = new(() => new OptionPageConfigManager());

    public static OptionPageConfigManager Instance => _instance.Value;

    /** 默认交易所顺序，与期权T型报价页的交易所一致*/
    public static List<string> MarketDefaultNameList => new List<string> { "上海证券交易所", "深圳证券交易所", "中金所", "上期所", "大商所", "郑商所", "上能源", "广期所" };

    // Made on the first popup, so that reading the settings needs no popup type.
    private List<ExchangeTitlePopup> _popups;

    private OptionMarketConfigModel _marketConfig;

    /// <summary>Read from the user's file on first use; an empty order is the default order.</summary>
    public OptionMarketConfigModel MarketConfig
    {
        get
        {
            if (_marketConfig == null)
            {
                _marketConfig = ReadConfig<OptionMarketConfigModel>(GetConfigFilePath("OptionPage/", "OptionMarketConfig"));
                if (_marketConfig.MarketSortList.Count == 0)
                    _marketConfig.MarketSortList = MarketDefaultNameList;
            }
            return _marketConfig;
        }
    }

    public void AddToList(ExchangeTitlePopup popup) => (_popups ??= new List<ExchangeTitlePopup>()).Add(popup);

    public void RemoveFromList(ExchangeTitlePopup popup) => _popups?.Remove(popup);

    /// <summary>Saves the order after <paramref name="sender"/> moved one exchange, and moves it the same way in the other popups.</summary>
    public void UpdateMarketSortConfig(ExchangeTitlePopup sender, int oldIndex, int newIndex)
    {
        SaveMarketConfig();
        foreach (var popup in _popups.Where(p => p != sender).ToList())
            popup.UpdateMarketSort(oldIndex, newIndex);
    }

    /// <summary>Saves the default order that <paramref name="sender"/> went back to, and sets it in the other popups.</summary>
    public void SetDefaultMarketSortList(ExchangeTitlePopup sender)
    {
        SaveMarketConfig();
        foreach (var popup in _popups.Where(p => p != sender).ToList())
            popup.SetDefaultMarketSortList();
    }

    public void SaveMarketConfig() => WriteConfig(GetConfigFilePath("OptionPage/", "OptionMarketConfig"), MarketConfig);

    /// <summary>The option page settings of the window whose config folder is <paramref name="configDirectoryName"/>.</summary>
    public OptionPageConfigModel GetPageConfig(string configDirectoryName) => ReadConfig<OptionPageConfigModel>(GetConfigFilePath($"MultiScreen/{configDirectoryName}/OptionPage/", "OptionPageConfig"));

    public void SavePageConfig(string configDirectoryName, OptionPageConfigModel config) => WriteConfig(GetConfigFilePath($"MultiScreen/{configDirectoryName}/OptionPage/", "OptionPageConfig"), config);

    private static string GetConfigFilePath(string userDirectory, string configKey)
    {
        string account = NewProtocol.CurrentToken.Info.Account;
        string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("users/{0}/{1}", account, userDirectory));
        if (!Directory.Exists(dir))
            Directory.CreateDirectory(dir);
        return dir + configKey + ".json";
    }

    private static T ReadConfig<T>(string path) where T : new()
    {
        // A missing or unreadable file gives the default settings.
        T config = File.Exists(path) ? JsonHelper.DeserializeObjectByString<T>(File.ReadAllText(path)) : default;
        return config == null ? new T() : config;
    }

    private static void WriteConfig(string path, object config)
    {
        try
        {
            File.WriteAllText(path, JsonHelper.SerializeObjectByModel(config));
        }
        catch (Exception ex)
        {
            Hevo.Util.APMLogger.AddQuoteExceptionAndLocal(ex, "OptionPageConfigManager", $"Save Option Config to File Error:{ex}");
        }
    }
}
