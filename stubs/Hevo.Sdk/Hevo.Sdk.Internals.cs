// Stand-in for the platform SDK, namespace Hevo.Sdk.Internals: the users' folder. Not the
// platform's code: only the members the module calls, under the names it calls.
namespace Hevo.Sdk.Internals
{
    /// <summary>The folder of the signed-in user's files, under users/ beside the program.</summary>
    public partial class UsersDirectoryManager
    {
        public static UsersDirectoryManager instance { get; } = new UsersDirectoryManager();

        public string UsersDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users");
    }

    public partial class UsersDirectoryManager
    {
        /// <summary>The user files to upload for backup, as the module appends them.</summary>
        public string uploadfiles { get; set; } = string.Empty;
    }
}
