namespace Product.FuturePro
{
    /// <summary>
    /// The exe's start. A window process is started by the data process with the key=value
    /// arguments that FutureProBuApplication parses; any other start is the data process.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Any(a => a.StartsWith("DataAppProcessId=")))
                FutureProBuApplication.RunInstance(args);
            else
                FutureProApplication.RunInstance(args);
        }
    }
}
