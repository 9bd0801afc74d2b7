namespace AutoUpdate
{
    using System;
    using System.Windows;
    using AutoUpdate.Views;

    /// <summary>
    /// Program
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // ClassPlat passes the new version's download path as the first argument.
            new Application().Run(new MainWindow(args.Length > 0 ? args[0] : null));
        }
    }
}
