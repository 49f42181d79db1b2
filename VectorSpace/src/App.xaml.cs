/*
 * Silverlight application entry point: the constructor hooks the startup, exit and
 * unhandled-exception events before loading the XAML, and startup makes a new Page the root
 * visual.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace VectorSpace
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Silverlight lets RootVisual be set only once, so this Page stays the root for the
            // life of the app.
            this.RootVisual = new Page();
        }
        private void Application_Exit(object sender, EventArgs e)
        {

        }
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {

        }
    }
}
