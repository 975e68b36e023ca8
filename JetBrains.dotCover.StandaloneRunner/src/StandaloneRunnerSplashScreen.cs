/*
 * Shows a splash image at startup and closes it with a 0.3 second fade once the dispatcher reaches
 * Loaded priority. If the fade fails, it falls back to an immediate close.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.StandaloneRunner
{
  internal class StandaloneRunnerSplashScreen : SplashScreen
  {
    private StandaloneRunnerSplashScreen()
      : base("Resources\\splash-screen-image.png")
    {
    }

    public static void Show()
    {
      var splash = new StandaloneRunnerSplashScreen();
      // Show(false) turns off WPF's automatic close, so closing depends entirely on the queued
      // callback.
      splash.Show(false);
      Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded,
        new Action<SplashScreen>(CloseSplashScreen), splash);
    }

    private static void CloseSplashScreen(SplashScreen splash)
    {
      try
      {
        splash.Close(TimeSpan.FromSeconds(0.3));
      }
      catch
      {
        Logger.CatchSilent(() => splash.Close(TimeSpan.Zero));
      }
    }
  }
}
