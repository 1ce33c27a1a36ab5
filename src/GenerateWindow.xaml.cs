/*
 * Runs OTA packaging in two stages on a background thread and shows progress through two bound
 * ProgressInfo objects, one for the current step and one for the whole job. RunOTAPackager starts
 * a worker that makes a random temp folder under the output path and builds the inner package
 * there with stage1Progress as its callback. It then passes the inner zip and its password to the
 * final package build, with stage2Progress as the callback. Stage 1 fills 0–66% of the total bar
 * and stage 2 fills 66–100%, and the total never moves backwards. The temp folder is deleted in a
 * finally block, and closing the window while the worker runs asks before aborting it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Selnovia.OTA.PackagerDaemon;

namespace OTAPackager
{
    /// <summary>
    /// GenerateWindow.xaml 的互動邏輯
    /// </summary>
    public partial class GenerateWindow
    {
        #region Member

        /// <summary>
        /// Share of the total bar given to each stage; the two add up to 100, so stage 2 starts
        /// where stage 1 ends.
        /// </summary>
        private const int RATE_STAGE1 = 66;
        private const int RATE_STAGE2 = 34;

        private enum ProgressType
        {
            Sub,
            Total
        };
        // UI Binding
        private ProgressInfo subProgress;
        private ProgressInfo totalProgress;

        /// <summary>
        /// Set by RunOTAPackager; OnClosing checks it to decide whether to prompt.
        /// </summary>
        private Thread otaPackagrThread;

        #endregion


        public GenerateWindow()
        {
            // A failure here is only written to the console; the window is still constructed, and
            // the progress fields may stay null.
            try
            {
                InitializeComponent();
                bindingProgressInfoToUI();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private void bindingProgressInfoToUI()
        {
            // sub Process UI
            subProgress = new ProgressInfo();
            // Each bar and its label read the same ProgressInfo, so one setter updates both;
            // OneWay because values only flow from code to the UI.
            pbSubPecent.SetBinding(MahApps.Metro.Controls.MetroProgressBar.ValueProperty, new Binding("Percent") { Source = subProgress, Mode = BindingMode.OneWay });
            labSubPecent.SetBinding(Label.ContentProperty, new Binding("Percent") { Source = subProgress, Converter = new ConvertPecent(), Mode = BindingMode.OneWay });
            labSubAction.SetBinding(Label.ContentProperty, new Binding("Action") { Source = subProgress, Converter = new ConvertAction(), Mode = BindingMode.OneWay });
            // Total process UI
            totalProgress = new ProgressInfo();
            pbTotalPecent.SetBinding(MahApps.Metro.Controls.MetroProgressBar.ValueProperty, new Binding("Percent") { Source = totalProgress, Mode = BindingMode.OneWay });
            labTotalPecent.SetBinding(Label.ContentProperty, new Binding("Percent") { Source = totalProgress, Converter = new ConvertPecent(), Mode = BindingMode.OneWay });
            labTotalAction.SetBinding(Label.ContentProperty, new Binding("Action") { Source = totalProgress, Converter = new ConvertAction(), Mode = BindingMode.OneWay });
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Prompts only while the worker is alive; otherwise the window closes at once.
            if (otaPackagrThread != null && otaPackagrThread.IsAlive)
            {
                // check thread status

                // Config the message box to be displayed
                string messageBoxText = "Task will abort if you quit, do you want quit now?";
                string caption = "Warning";
                System.Windows.Forms.MessageBoxButtons button = System.Windows.Forms.MessageBoxButtons.YesNo;
                System.Windows.Forms.DialogResult result;

                // Display message box
                result = System.Windows.Forms.MessageBox.Show(messageBoxText, caption, button);

                // Process message box results
                if (result == System.Windows.Forms.DialogResult.No)
                {
                    // Cancelling keeps the window open and leaves the worker running.
                    e.Cancel = true;
                    return;
                }
                // Answering Yes aborts the worker; its finally block still runs and removes the
                // temp folder.
                otaPackagrThread.Abort();
            }
        }

        public void RunOTAPackager(SourceForPackager source)
        {
            // Each call replaces the field, so OnClosing sees only the most recent thread.
            otaPackagrThread = new Thread(otaPackagerWroker);
            otaPackagrThread.Start(source);
        }

        public void otaPackagerWroker(object source)
        {
            SourceForPackager sfp = (SourceForPackager)source;
            bool status = false;
            string pw = string.Empty;

            // Create inner package
            string outTempPath = sfp.outPath + "\\" + System.IO.Path.GetRandomFileName();
            string errorReson = string.Empty;
            // The random name keeps each run's files apart; the folder is created before the try,
            // so a failure here skips cleanup.
            Directory.CreateDirectory(outTempPath);
            try
            {
                updateProgress(ProgressType.Total, 0, "Create inner package.");
                status = OTAPackagerEngine.CreateInnerPackage(sfp.deployInfo, sfp.srcDir, outTempPath, sfp.packageInfo.packageType, stage1Progress, out pw);
                if (status)
                {
                    // Create target package
                    string innerPackagePath = outTempPath + "\\" + sfp.packageInfo.packageType + ".zip";
                    // The password produced in stage 1 reaches stage 2 through packageInfo.
                    sfp.packageInfo.password = pw;
                    // Sets the total to 66 before stage 2, so it starts from the stage boundary
                    // even if stage 1 callbacks stopped short.
                    updateProgress(ProgressType.Total, RATE_STAGE1, "Create target package.");
                    status = OTAPackagerEngine.CreateUltimatePackage(sfp.packageInfo, innerPackagePath, stage2Progress, sfp.outPath);
                    if (status)
                    {
                        // all done
                        updateProgress(ProgressType.Total, totalProgress.Percent, "Done!");
                    }
                    else
                    {
                        // Passing the current percent keeps the bar where it stopped and changes
                        // only the text.
                        updateProgress(ProgressType.Total, totalProgress.Percent, "Error, abort!");
                        errorReson = "Create target package failed!";
                    }
                }
                else
                {
                    errorReson = "Create inner package failed!";
                }
            }
            finally
            {
                // clean temp folder, also when a stage throws or the thread is aborted
                cleanTempFolder(outTempPath);
            }

            if (!status)
            {
                System.Windows.Forms.MessageBox.Show(errorReson, "Error");
            }
        }

        /// <summary>
        /// Sub values are set as given; Total only rises: a lower percent is ignored, but the
        /// action text is still replaced.
        /// </summary>
        private void updateProgress(ProgressType pt, int percent, string action)
        {
            if (pt == ProgressType.Sub)
            {
                subProgress.Percent = percent;
                subProgress.Action = action;
            }
            else
            {
                if (percent > totalProgress.Percent)
                {
                    totalProgress.Percent = percent;
                }
                totalProgress.Action = action;
            }
        }

        private void stage1Progress(object sender, PackageProgressInfo ppi)
        {
            updateProgress(ProgressType.Sub, ppi.Percent, ppi.ActionInfo);
            // Scales stage 1's 0–100 into 0–66 with integer math, e.g. 50% gives 50*66/100 = 33;
            // passing the current action keeps the stage label.
            updateProgress(ProgressType.Total, ppi.Percent * RATE_STAGE1 / 100, totalProgress.Action);
        }

        private void stage2Progress(object sender, PackageProgressInfo ppi)
        {
            updateProgress(ProgressType.Sub, ppi.Percent, ppi.ActionInfo);
            // Offsets stage 2 into 66–100, e.g. 50% gives 66 + 50*34/100 = 83, and 100% gives
            // exactly 100.
            updateProgress(ProgressType.Total, RATE_STAGE1 + ppi.Percent * RATE_STAGE2 / 100, totalProgress.Action);
        }

        private void cleanTempFolder(string folderPath)
        {
            try
            {
                // The recursive delete removes the inner zip with everything else; only
                // IOException is caught and logged.
                Directory.Delete(folderPath, true);
            }
            catch (IOException e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
