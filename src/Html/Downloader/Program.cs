/*
 * Starts the desktop application: builds the service container, exits early if another instance is
 * running, sends unhandled UI-thread exceptions to analytics when that service exists, then runs
 * the main form and disposes the container after the form closes.
 */
using Draridex.Commons.Diagnostics;
using Draridex.Commons.IoC;
using System;
using System.Windows.Forms;

using MDownloader.Bootstrapping;

namespace Html.Downloader
{
   public static class Program
   {
      [STAThread]
      public static void Main()
      {
         Bootstrapper bootstrapper = new Bootstrapper();

         IServiceContainer serviceContainer = bootstrapper.InitializeServiceContainer();

         IApplicationInfoService appService = serviceContainer.GetService<IApplicationInfoService>();
         if (appService.IsAnotherInstanceRun())
         {
            MessageBox.Show("Another MDownloader instance is working. MDownloader cannot work in this mode.", "MDownloader");
            return;
         }

         Draridex.Commons.Analytics.IAnalyticsService analyticsService = serviceContainer.GetService<Draridex.Commons.Analytics.IAnalyticsService>();
         if (analyticsService != null)
         {
            Application.ThreadException += (sender, args) => analyticsService.RegisterException(args.Exception, "Application level handler");
         }

         // Sets the thread pool's minimum worker and I/O thread counts to one each.
         System.Threading.ThreadPool.SetMinThreads(1, 1);

         Application.EnableVisualStyles();
         // Windows Forms throws if this runs after the first window is created, so it must come
         // before MainForm is constructed.
         Application.SetCompatibleTextRenderingDefault(false);

         Application.Run(new MainForm(serviceContainer));

         serviceContainer.Dispose();
      }
   }
}
