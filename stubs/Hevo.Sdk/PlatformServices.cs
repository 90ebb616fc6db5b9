// Stand-in for the platform SDK: the platform's own services that the host process hands to the
// module through AppService. Each keeps what is given to it; none reaches a server.
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk.MultiScreen;

namespace Ths.Sdk
{
    /// <summary>Registers the platform's services with <see cref="AppService"/>.</summary>
    public static class PlatformServices
    {
        public static void Register()
        {
            AppService.AddService<IConsoleEventService>(new ConsoleEventService());
            AppService.AddService<IUserRecordHistoryService>(new UserRecordHistoryService());
            AppService.AddService<Hevo.Sdk.IFlightCacheService>(new Hevo.Sdk.FlightCacheService());
            var project = new MultiScreenProjectService();
            AppService.AddService<IMultiScreenProjectConfigService>(project);
            AppService.AddService<IProcessManageService>(project);
            DataSideServices.Register();
        }
    }

    /// <summary>The console's events; the console (the data process) raises them.</summary>
    public partial class ConsoleEventService : IConsoleEventService
    {
        public event Action NotifyBuAppShutDown;

        public void RaiseNotifyBuAppShutDown() => NotifyBuAppShutDown?.Invoke();
    }

    /// <summary>Keeps the sign-in record of the session: none until a sign-in stores one.</summary>
    public partial class UserRecordHistoryService : IUserRecordHistoryService
    {
        private UserAuthTokenRecord _token;
        private Tuple<string, string> _account;

        public UserAuthTokenRecord GetAuthToken() => _token;
        public Tuple<string, string> GetAccountInfo() => _account;
        public void SetAuthToken(UserAuthTokenRecord token) => _token = token;
        public void SetAccountInfo(string userName, string password) => _account = Tuple.Create(userName, password);
    }

    /// <summary>The current multi-screen project: the saved data of its windows, by id.</summary>
    public class MultiScreenProjectService : IMultiScreenProjectConfigService, IProcessManageService
    {
        // Made on first use: a saved window holds a WPF type, which loads only where WPF runs.
        private readonly Lazy<MultiScreenProjectModel> _lazyProject = new Lazy<MultiScreenProjectModel>(() => new MultiScreenProjectModel());
        private MultiScreenProjectModel _project => _lazyProject.Value;

        public MultiScreenProjectModel GetCurrentProject() => _project;

        public void AddWindowData(MultiScreenWindowModel window)
        {
            lock (_project)
            {
                _project.WindowsData.RemoveAll(w => w.ID == window.ID);
                _project.WindowsData.Add(window);
            }
        }

        public void RemoveWindowData(string windowId)
        {
            lock (_project)
                _project.WindowsData.RemoveAll(w => w.ID == windowId);
        }
    }
}
