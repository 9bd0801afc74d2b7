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
            new Application().Run(new MainWindow());
        }
    }
}
