/*
 * Starts the application on an STA thread, which WPF requires, and passes the command-line
 * arguments to SingleInstanceManager.Run for the rest of startup.
 */
using System;
using System.Windows;

namespace ClassPlat
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            SingleInstanceManager mgr = new SingleInstanceManager();

            mgr.Run(args);

        }
    }
}
