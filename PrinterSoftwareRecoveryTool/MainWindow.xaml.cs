/*
 * Shows, for each printer software type, whether it is installed and at what version, and lets the
 * user update or restore the checked types. On load, one thread per SoftwareType asks Util for
 * install and version state. The Set... helpers queue the results onto the UI through the
 * Dispatcher. The update and restore buttons collect boxes that are both checked and enabled, run
 * the Util work inside a modal ProgressBarWindow, then write Success or Failed for each type. The
 * two dictionary properties map each type to its checkbox and its status text block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;

namespace PrinterSoftwareRecoveryTool
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Built anew on each access; a type absent from this map is skipped by every helper, since
        /// each checks ContainsKey first.
        /// </summary>
        private Dictionary<SoftwareType, CheckBox> CheckBoxDictionary
        {
            get
            {
                return new Dictionary<SoftwareType, CheckBox>
                {
                    { SoftwareType.PSA_Legacy, CheckBoxRecoveryPrinterSoftwareForPSA_Legacy },
                    { SoftwareType.PSA_mPOP, CheckBoxRecoveryPrinterSoftwareForPSA_mPOP },
                    { SoftwareType.PSA_Portable, CheckBoxRecoveryPrinterSoftwareForPSA_Portable },
                    { SoftwareType.PSA_BSC10, CheckBoxRecoveryPrinterSoftwareForPSA_BSC10 },
                    { SoftwareType.PSA_BSC10BR, CheckBoxRecoveryPrinterSoftwareForPSA_BSC10BR },
                    { SoftwareType.PSA_TSP043, CheckBoxRecoveryPrinterSoftwareForPSA_TSP043 }
                };
            }
        }

        /// <summary>
        /// Status text block for each type, with the same keys as CheckBoxDictionary.
        /// </summary>
        private Dictionary<SoftwareType, TextBlock> TextBlockDictionary
        {
            get
            {
                return new Dictionary<SoftwareType, TextBlock>
                {
                    { SoftwareType.PSA_Legacy, TextBlockSoftwareInstallStatusForPSA_Legacy },
                    { SoftwareType.PSA_mPOP, TextBlockSoftwareInstallStatusForPSA_mPOP },
                    { SoftwareType.PSA_Portable, TextBlockSoftwareInstallStatusForPSA_Portable },
                    { SoftwareType.PSA_BSC10, TextBlockSoftwareInstallStatusForPSA_BSC10 },
                    { SoftwareType.PSA_BSC10BR, TextBlockSoftwareInstallStatusForPSA_BSC10BR },
                    { SoftwareType.PSA_TSP043, TextBlockSoftwareInstallStatusForPSA_TSP043 }
                };
            }
        }

        public MainWindow()
        {
            InitializeComponent();
            SetWindowSize();
        }

        /// <summary>
        /// Fits the window in the work area with a 50-pixel margin, capped at 1200 wide by 800
        /// high; e.g. a 1920 by 1040 work area gives 1870 capped to 1200 and 990 capped to 800,
        /// while a 1024 by 728 one gives 974 by 678.
        /// </summary>
        private void SetWindowSize()
        {
            this.Height = SystemParameters.WorkArea.Height - 50;
            if (this.Height > 800)
            {
                this.Height = 800;
            }

            this.Width = SystemParameters.WorkArea.Width - 50;
            if (this.Width > 1200)
            {
                this.Width = 1200;
            }
        }

        private void GetPrinterSoftwareInstallStatus()
        {
            List<Thread> threads = new List<Thread>();

            foreach (SoftwareType type in Enum.GetValues(typeof(SoftwareType)))
            {
                // Copies the loop variable so each thread's lambda keeps its own type rather than
                // sharing the iteration variable.
                SoftwareType softwareType = type;
                Thread thread = new Thread(() =>
                {
                    // An installed type goes on to the version check; any other type is marked as
                    // not installed and its checkbox is disabled so it cannot be selected.
                    if (Util.IsInstalledSoftware(softwareType))
                    {
                        CheckIsUpdateNeededPrinterSoftware(softwareType);
                        return;
                    }

                    SetPrinterSoftwareTextBoxText(softwareType, "Not installed");
                    SetPrinterSoftwareCheckBoxIsEnabled(softwareType, false);
                });
                threads.Add(thread);
            }

            // All threads start before any is joined, so the checks run in parallel; the joins
            // make the method return only after every check has finished, though UI changes queued
            // by BeginInvoke may still be pending.
            foreach (Thread thread in threads)
            {
                thread.Start();
            }

            foreach (Thread thread in threads)
            {
                thread.Join();
            }
        }

        /// <summary>
        /// Decides the status text and whether the checkbox stays usable; an already updated type
        /// keeps its checkbox enabled, which is what lets restore select it later.
        /// </summary>
        private void CheckIsUpdateNeededPrinterSoftware(SoftwareType softwareType)
        {
            if (Util.IsAlreadyPrinterSoftwareUpdated(softwareType))
            {
                SetPrinterSoftwareTextBoxText(softwareType, "Already Updated");
                return;
            }

            Version installedVersion = Util.GetPrinterSoftwareInstallVersion(softwareType);
            // A null installed version leaves Unknown, which falls to the default branch and
            // reports a read failure.
            CompareVersionResult compareResult = CompareVersionResult.Unknown;
            if (installedVersion != null)
            {
                compareResult = Util.ComparePrinterSoftwareProductVersion(installedVersion, softwareType);
            }

            switch (compareResult)
            {
                // A version below the range gets a link to the support site instead of plain text,
                // and its checkbox is disabled.
                case CompareVersionResult.LowerRange:
                    SetPrinterSoftwareHyperLink(softwareType, Util.GetStarGrobalSupportSiteUrl(), "Ver " + installedVersion + "\n(Software is too old. Please update software by installer.)");
                    SetPrinterSoftwareCheckBoxIsEnabled(softwareType, false);
                    break;
                // Only this range and the already updated case leave the checkbox enabled.
                case CompareVersionResult.NeedUpdateRange:
                    SetPrinterSoftwareTextBoxText(softwareType, "Ver " + installedVersion);
                    break;
                case CompareVersionResult.UpperRange:
                    SetPrinterSoftwareTextBoxText(softwareType, "Ver " + installedVersion + "\n(Updating is not needed)");
                    SetPrinterSoftwareCheckBoxIsEnabled(softwareType, false);
                    break;
                default:
                    SetPrinterSoftwareTextBoxText(softwareType, "Fail to read product version");
                    SetPrinterSoftwareCheckBoxIsEnabled(softwareType, false);
                    break;
            }
        }

        /// <summary>
        /// Called from worker threads, so the change is queued onto the UI thread; disabling also
        /// unchecks the box so a stale selection cannot remain.
        /// </summary>
        private void SetPrinterSoftwareCheckBoxIsEnabled(SoftwareType softwareType, bool isEnabled)
        {
            if (!CheckBoxDictionary.ContainsKey(softwareType))
            {
                return;
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CheckBox checkBox = CheckBoxDictionary[softwareType];
                checkBox.IsEnabled = isEnabled;
                if (!isEnabled)
                {
                    checkBox.IsChecked = false;
                }
            }));
        }

        private void SetPrinterSoftwareTextBoxText(SoftwareType softwareType, string text)
        {
            if (!TextBlockDictionary.ContainsKey(softwareType))
            {
                return;
            }

            // BeginInvoke returns at once, and the text is set later on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TextBlockDictionary[softwareType].Text = text;
            }));
        }

        /// <summary>
        /// Colors both the checkbox label and the status text, and does so only when the type has
        /// both controls.
        /// </summary>
        private void SetPrinterSoftwareTextColor(SoftwareType softwareType, Brush color)
        {
            if (!CheckBoxDictionary.ContainsKey(softwareType) || !TextBlockDictionary.ContainsKey(softwareType))
            {
                return;
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CheckBox checkBox = CheckBoxDictionary[softwareType];
                TextBlock textBlock = TextBlockDictionary[softwareType];
                checkBox.Foreground = color;
                textBlock.Foreground = color;
            }));
        }

        private void SetPrinterSoftwareHyperLink(SoftwareType softwareType, string url, string text)
        {
            if (!TextBlockDictionary.ContainsKey(softwareType))
            {
                return;
            }

            // The hyperlink is appended to the text block's existing inlines rather than replacing
            // its Text.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                TextBlock textBlock = TextBlockDictionary[softwareType];
                Hyperlink hyperlink = new Hyperlink { NavigateUri = new Uri(url) };
                hyperlink.Inlines.Add(new Run { Text = text });
                hyperlink.RequestNavigate += Hyperlink_RequestNavigate;
                textBlock.Inlines.Add(hyperlink);
            }));
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the absolute URI to Process.Start and marks the event handled so no other
            // handler acts on it.
            Process.Start(e.Uri.AbsoluteUri);
            e.Handled = true;
        }

        /// <summary>
        /// The status check runs as the progress window's action while ShowDialog holds the main
        /// window modal.
        /// </summary>
        private void GetPrinterSoftwareInstallStatusWithProgressBar()
        {
            ProgressBarWindow progressBarWindow = new ProgressBarWindow("Getting printer software infomation...", () =>
            {
                GetPrinterSoftwareInstallStatus();
            });
            progressBarWindow.ShowDialog();
        }

        /// <summary>
        /// Keeps, in enum order, the types whose checkbox is both enabled and checked; if none
        /// qualify the result is an empty array.
        /// </summary>
        private SoftwareType[] GetCheckedPrinterSoftwareTypes()
        {
            List<SoftwareType> checkedTypes = new List<SoftwareType>();

            foreach (SoftwareType softwareType in Enum.GetValues(typeof(SoftwareType)))
            {
                if (!CheckBoxDictionary.ContainsKey(softwareType))
                {
                    continue;
                }

                CheckBox checkBox = CheckBoxDictionary[softwareType];
                if (checkBox.IsEnabled && checkBox.IsChecked.Value)
                {
                    checkedTypes.Add(softwareType);
                }
            }

            return checkedTypes.ToArray();
        }

        /// <summary>
        /// Each result overwrites the status text with Success in blue or Failed in red; types not
        /// in the dictionary keep their current display.
        /// </summary>
        private void ShowResults(Dictionary<SoftwareType, bool> resultDictionary)
        {
            foreach (KeyValuePair<SoftwareType, bool> result in resultDictionary)
            {
                if (result.Value)
                {
                    SetPrinterSoftwareTextBoxText(result.Key, "Success");
                    SetPrinterSoftwareTextColor(result.Key, new SolidColorBrush(Colors.Blue));
                }
                else
                {
                    SetPrinterSoftwareTextBoxText(result.Key, "Failed");
                    SetPrinterSoftwareTextColor(result.Key, new SolidColorBrush(Colors.Red));
                }
            }
        }

        private void UpdatePrinterSoftwareWithProgressBar()
        {
            SoftwareType[] checkedPrinterSoftware = GetCheckedPrinterSoftwareTypes();
            // Assigned inside the lambda; the lambda captures the variable, so the dictionary it
            // returns is what ShowResults receives after ShowDialog returns.
            Dictionary<SoftwareType, bool> resultDictionary = new Dictionary<SoftwareType, bool>();

            ProgressBarWindow progressBarWindow = new ProgressBarWindow("Updating printer software...", () =>
            {
                resultDictionary = Util.UpdatePrinterSoftware(checkedPrinterSoftware);
            });
            progressBarWindow.ShowDialog();

            ShowResults(resultDictionary);
        }

        private void RestorePrinterSoftwareWithProgressBar()
        {
            Dictionary<SoftwareType, bool> resultDictionary = new Dictionary<SoftwareType, bool>();
            List<SoftwareType> restorePrinterSoftwareList = new List<SoftwareType>();
            List<SoftwareType> notRestorePrinterSoftwareList = new List<SoftwareType>();
            // Checked types are split: those Util reports as already updated are restored, and the
            // rest are left untouched and only get a message.
            SoftwareType[] checkedPrinterSoftware = GetCheckedPrinterSoftwareTypes();

            ProgressBarWindow progressBarWindow = new ProgressBarWindow("Restoring printer software...", () =>
            {
                foreach (SoftwareType softwareType in checkedPrinterSoftware)
                {
                    if (Util.IsAlreadyPrinterSoftwareUpdated(softwareType))
                    {
                        restorePrinterSoftwareList.Add(softwareType);
                    }
                    else
                    {
                        notRestorePrinterSoftwareList.Add(softwareType);
                    }
                }

                resultDictionary = Util.RestorePrinterSoftware(restorePrinterSoftwareList.ToArray());
            });
            progressBarWindow.ShowDialog();

            // Types that were not restored are absent from resultDictionary, so the loop below
            // sets their text and resets their color to black on its own.
            ShowResults(resultDictionary);

            foreach (SoftwareType softwareType in notRestorePrinterSoftwareList)
            {
                SetPrinterSoftwareTextBoxText(softwareType, "Software is not updated.");
                SetPrinterSoftwareTextColor(softwareType, new SolidColorBrush(Colors.Black));
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GetPrinterSoftwareInstallStatusWithProgressBar();
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            UpdatePrinterSoftwareWithProgressBar();
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            RestorePrinterSoftwareWithProgressBar();
        }
    }
}
