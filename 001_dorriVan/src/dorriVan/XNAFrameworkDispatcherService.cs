/*
 * Runs as an application service that calls XNA FrameworkDispatcher.Update once at construction
 * and then on every tick of a dispatcher timer while the service is started.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Xna.Framework;

namespace dorriVan
{
	public class XNAFrameworkDispatcherService : IApplicationService
	{
		private DispatcherTimer frameworkDispatcherTimer;

		public XNAFrameworkDispatcherService()
		{
            frameworkDispatcherTimer = new DispatcherTimer();
			// 333333 ticks of 100 ns is about 33 ms, roughly 30 updates a second.
			frameworkDispatcherTimer.Interval = TimeSpan.FromTicks(333333);
			frameworkDispatcherTimer.Tick += new EventHandler(frameworkDispatcherTimer_Tick);
			FrameworkDispatcher.Update();
		}

		private void frameworkDispatcherTimer_Tick(object sender, EventArgs e)
		{
			FrameworkDispatcher.Update();
		}

		void IApplicationService.StartService(ApplicationServiceContext context)
		{
			frameworkDispatcherTimer.Start();
		}

		void IApplicationService.StopService()
		{
			frameworkDispatcherTimer.Stop();
		}
	}
}
