using System;
using System.Threading;
using System.Windows;

namespace PrinterSoftwareRecoveryTool
{
    public partial class ProgressBarWindow : Window
    {
        private readonly Action work;

        public ProgressBarWindow(string message, Action work)
        {
            InitializeComponent();
            TextBlockMessage.Text = message;
            this.work = work;
        }

        /// <summary>
        /// Once shown, the work runs off the UI thread. The window then closes itself on the UI
        /// thread, also when the work throws, so ShowDialog returns to the caller.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    work();
                }
                catch (Exception)
                {
                }

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Close();
                }));
            });
            thread.Start();
        }
    }
}
