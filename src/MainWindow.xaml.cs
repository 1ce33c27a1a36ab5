/*
 * Collects and checks the settings for an OTA package in a WPF window, then hands them to the
 * packager. Each input's change handler writes an error text, or an empty string when the input
 * passes, into that input's notice label and sets a flag in mIsInputChecked. updateInfoIntegrity
 * reads those labels and flags, stores a completion percentage in InfoIntegrity, and enables the
 * Generate button only at 100. GenerateClick refuses an output folder inside the source folder,
 * builds PackageInfo and DeployInfo from the controls, and runs them with both paths in a modal
 * GenerateWindow. Some handlers grow or shrink the window height as optional panels show or hide.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Selnovia.OTA.PackagerDaemon;

namespace OTAPackager
{
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Shown as the first result-script item, meaning no script. Item contents are compared
        /// with it to detect that choice.
        /// </summary>
        private const string NA_STRING = "N/A";
        private const string NOTICE_CANNOT_EMPTY = "Can't be empty!";
        /// <summary>
        /// One slot per version box, for the four parts joined as a.b.c.d by getVersion.
        /// </summary>
        private const int VERSION_SUB_ITEMS = 4;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The last notice text for each version box, indexed 0 to 3 in box order. TextChangedCheck
        /// keeps it so that fixing one box can still show an error left in another box.
        /// </summary>
        private String[] mPkgVersionNoticeMsg = new string[VERSION_SUB_ITEMS];

        /// <summary>
        /// One flag per input. A flag is set once that input has been edited or checked, so
        /// updateInfoIntegrity counts only inputs the user has touched.
        /// </summary>
        private struct IsChecked
        {
            public bool Type;
            public bool Version;
            public bool OS;
            public bool Source;
            public bool Deploy;
            public bool Out;
            public bool ResultScript;
        }

        /// <summary>
        /// OS is true only while the 'Assign' OS mode is selected, and ResultScript holds the last
        /// result of ResultSccriptLegalCheck.
        /// </summary>
        private IsChecked mIsInputChecked;

        /// <summary>
        /// Percentage of required inputs that pass, from 0 to 100, set only by updateInfoIntegrity.
        /// </summary>
        private int mInfoIntegrity;
        public MainWindow()
        {
            // Errors from building the window are only written to the console, so the window can
            // open with its state partly set up.
            try
            {
                InitializeComponent();
                initVar();
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }
        }
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, so anything bound to
        /// InfoIntegrity refreshes after each recount.
        /// </summary>
        public int InfoIntegrity
        {
            get { return mInfoIntegrity; }
            set
            {
                mInfoIntegrity = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("InfoIntegrity"));
                }
            }
        }
        /// <summary>
        /// Clears every stored version notice to an empty string, so the checks in TextChangedCheck
        /// can read .Length without meeting null, and marks every input as not yet checked.
        /// </summary>
        private void initVar()
        {
            for(int i=0;i<mPkgVersionNoticeMsg.Length;i++)
            {
                mPkgVersionNoticeMsg[i] = string.Empty;
            }

            mIsInputChecked.Type = false;
            mIsInputChecked.Version = false;
            mIsInputChecked.OS = false;
            mIsInputChecked.Source = false;
            mIsInputChecked.Deploy = false;
            mIsInputChecked.Out = false;
            mIsInputChecked.ResultScript = false;
        }
        /// <summary>
        /// Runs only while btnGenerate is enabled, which updateInfoIntegrity allows only when every
        /// counted input passes.
        /// </summary>
        private void GenerateClick(object sender, RoutedEventArgs e)
        {
            String sourceDir = Path.GetFullPath(textSourcePath.Text);
            String outDir    = Path.GetFullPath(textOutPath.Text);
            // The output folder is refused when it is the source folder or lies inside it. Both
            // paths end in one '\' before the prefix test, so source C:\pkg refuses C:\pkg and
            // C:\pkg\out but accepts C:\pkg2.
            if((outDir.TrimEnd('\\') + "\\").StartsWith(sourceDir.TrimEnd('\\') + "\\", StringComparison.Ordinal))
            {
                labOutNotice.Content = "Output dir can't be included in source dir.";
                btnGenerate.IsEnabled = false;
                return;
            }
            // The package type also serves as the folder prefix for the deploy file and the result
            // script inside the package.
            PackageInfo packInfo = new PackageInfo();
            packInfo.packageType = textPackageType.Text;
            packInfo.version = getVersion();
            packInfo.arch = getArch();

            // The OS list is filled only in 'Assign' mode. In any other mode the OS field is an
            // empty string.
            ComboBoxItem cbiOS = (ComboBoxItem)comboBoxOS.SelectedItem;
            if (cbiOS == cbiAssign)
            {
                packInfo.os = OS_Select.GetAllCheckedOS();
            }
            else
            {
                packInfo.os = string.Empty;
            }
            packInfo.installerTool = getInstallerTool();
            DeployInfo deployInfo = new DeployInfo();
            ComboBoxItem deployFile = (ComboBoxItem)comboBoxDeploy.SelectedItem;
            ComboBoxItem resultScript = (ComboBoxItem)comboBoxResultScript.SelectedItem;
            // Builds "type/file", for example type "fw" and deploy file "setup.exe" give
            // "fw/setup.exe".
            deployInfo.deployFilePath = packInfo.packageType + "/" + ((String)deployFile.Content);
            deployInfo.rebootFlag = checkBoxReboot.IsChecked.Value ? "1" : "0";
            deployInfo.resultCheckScript = "";
            // When the N/A item is selected, resultCheckScript stays an empty string.
            if (!resultScript.Content.Equals(NA_STRING))
            {
                deployInfo.resultCheckScript = packInfo.packageType + "/" + ((String)resultScript.Content);
            }
            SourceForPackager source = new SourceForPackager(packInfo, deployInfo , sourceDir, outDir);
            // The packager is started before the dialog is shown, and ShowDialog blocks this
            // window until the dialog closes.
            GenerateWindow generateWindow = new GenerateWindow();
            generateWindow.RunOTAPackager(source);
            generateWindow.ShowDialog();
        }

        /// <summary>
        /// OS_Select.CheckedOSNum counts the ticked OS boxes. Any tick clears the OS notice,
        /// because at least one box is now checked.
        /// </summary>
        private void OSCheckedHandler(object sender, RoutedEventArgs e)
        {
            OS_Select.CheckedOSNum++;
            labOSNotice.Content = string.Empty;
            updateInfoIntegrity();
        }

        /// <summary>
        /// When the count reaches zero in 'Assign' mode, the notice is set, and updateInfoIntegrity
        /// then stops counting the OS input as passed.
        /// </summary>
        private void OSUncheckedHandler(object sender, RoutedEventArgs e)
        {
            OS_Select.CheckedOSNum--;
            if (OS_Select.CheckedOSNum == 0)
            {
                labOSNotice.Content = "Choose one at least in 'Assign' mode!";
            }
            updateInfoIntegrity();
        }

        /// <summary>
        /// One handler serves both Browse buttons. Only btnOutBrowser picks the output folder, and
        /// any other sender picks the source folder.
        /// </summary>
        private void BrowserClick(object sender, RoutedEventArgs e)
        {
            bool isOutputButton = false;
            Button btn = (Button)sender;
            if (btn == btnOutBrowser)
            {
                isOutputButton = true;
            }
            // FolderBrowserDialog comes from Windows Forms and is disposed when this block ends.
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                string titleType = null;
                if (isOutputButton)
                {
                    titleType = "Output";
                    dialog.ShowNewFolderButton = true;
                }
                else
                {
                    titleType = "Source";
                    dialog.ShowNewFolderButton = false;
                }
                dialog.Description = string.Format("Select {0} Path", titleType);
                // The dialog result is not read. A cancelled dialog leaves SelectedPath at its
                // empty default, because it is never preset, so neither path changes.
                dialog.ShowDialog();
                if (dialog.SelectedPath.Length > 0)
                {
                    string curPath = dialog.SelectedPath;
                    if (isOutputButton)
                    {
                        textOutPath.Text = curPath;
                    }
                    else
                    {
                        // Setting the text to empty first makes TextChanged fire even when the
                        // same folder is picked again, so the deploy and result-script lists are
                        // reloaded from disk.
                        textSourcePath.Text = "";
                        textSourcePath.Text = curPath;
                    }
                }
            }
        }

        /// <summary>
        /// To display assigned tables when deciding assigned OS.
        /// </summary>
        private void OSAssignedChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // The null test lets the handler run while frmOSAssign is not yet assigned, and the
            // recount at the end still runs.
            if (frmOSAssign != null)
            {
                // Switching to 'Assign' adds 80 to the window height for the OS table and shows
                // the notice at once if nothing is ticked. Leaving 'Assign' removes the same 80.
                if (comboBox.SelectedItem == cbiAssign)                 //Show assigned tables in window. 
                {
                    this.Height += 80;
                    frmOSAssign.Visibility = System.Windows.Visibility.Visible;
                    if (OS_Select.CheckedOSNum == 0)
                    {
                        labOSNotice.Content = "Choose one at least in 'Assign' mode!";
                    }
                    mIsInputChecked.OS = true;
                }
                else
                {
                    frmOSAssign.Visibility = System.Windows.Visibility.Collapsed;   //Hide assigned tables in window. 
                    this.Height -= 80;
                    labOSNotice.Content = string.Empty;
                    mIsInputChecked.OS = false;
                }
            }
            updateInfoIntegrity();
        }

        /// <summary>
        /// Handles a change of deploy file. It marks the deploy input, shows the installer-tool row
        /// only for .exe files, resizes the window by 50 to match, and rechecks the result script
        /// against the new deploy file.
        /// </summary>
        private void DeploySelectedChanged(object sender, RoutedEventArgs e)
        {
            bool isAdd = false, isDesc = false;
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedIndex != -1)
            {
                mIsInputChecked.Deploy = true;
                labDeployNotice.Content = string.Empty;
                ComboBoxItem selectedItem = (ComboBoxItem)cb.SelectedItem;
                string deployFile = (string)selectedItem.Content;
                // The extension starts at the last dot, so "pkg.v2.exe" gives ".exe", and a name
                // without a dot gives an empty string, which never matches.
                int index = deployFile.LastIndexOf('.');
                string dotExtension = index >= 0 ? deployFile.Substring(index) : string.Empty;
                // The installer-tool row is shown only for .exe deploy files. The visibility test
                // keeps the +50 height from being applied twice on repeated .exe selections.
                // Extension matching ignores case, as Windows does, so ".EXE" matches too.
                if (dotExtension.Equals(".exe", StringComparison.OrdinalIgnoreCase) && InstallerBox.Visibility != Visibility.Visible)
                {
                    InstallerBox.Visibility = Visibility.Visible;
                    rbNA.IsChecked = true;          //Set a default selected selection when it displays installer-option.
                    isAdd = true;
                }
                if (!dotExtension.Equals(".exe", StringComparison.OrdinalIgnoreCase) && InstallerBox.Visibility == Visibility.Visible)
                {
                    InstallerBox.Visibility = Visibility.Hidden;
                    isDesc = true;
                }
                ResultSccriptLegalCheck();
            }
            else
            {
                mIsInputChecked.Deploy = false;
                noticeTheItemNoInput(labDeployNotice);
                if (InstallerBox.Visibility == Visibility.Visible)
                {
                    InstallerBox.Visibility = Visibility.Hidden;
                    isDesc = true;
                }
            }
            // At most one of isAdd and isDesc is true, because each needs the opposite visibility
            // of InstallerBox, so the height changes by 50 at most once per call.
            if (isAdd)
            {
                this.Height += 50;
            }
            if (isDesc)
            {
                this.Height -= 50;
            }
            updateInfoIntegrity();
        }

        /// <summary>
        /// One handler for every text box, chosen by control name. Each case writes its notice
        /// label and sets its flag, and some cases also mark earlier inputs that are still
        /// untouched with the empty notice, so skipped fields show an error.
        /// </summary>
        private void TextChangedCheck(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            TextBox txtBox = (TextBox)sender;
            const int NOTICE_IDX_1ST_VER = 0;
            const int NOTICE_IDX_2ND_VER = 1;
            const int NOTICE_IDX_3RD_VER = 2;
            const int NOTICE_IDX_4TH_VER = 3;
            string noticeStr = string.Empty;
            switch (txtBox.Name)
            {
                case "textPackageType":
                    if (txtBox.Text.Length == 0)
                        noticeStr = NOTICE_CANNOT_EMPTY;
                    else if (isHasIllegalChar(txtBox.Text))
                        noticeStr = "Illegal input! Can only contain letters, Numbers, and underscores.";
                    labTypeNotice.Content = noticeStr;
                    mIsInputChecked.Type = true;
                    break;
                case "text1stVersion":
                case "text2ndVersion":
                case "text3rdVersion":
                case "text4thVersion":
                    // Maps the box name to its slot in mPkgVersionNoticeMsg. A name not matched
                    // here can only be text4thVersion, so slot 3 is the default.
                    int noticeindex = NOTICE_IDX_4TH_VER;
                    if (txtBox.Name == "text1stVersion")
                        noticeindex = NOTICE_IDX_1ST_VER;
                    else if (txtBox.Name == "text2ndVersion")
                        noticeindex = NOTICE_IDX_2ND_VER;
                    else if (txtBox.Name == "text3rdVersion")
                        noticeindex = NOTICE_IDX_3RD_VER;
                    String strNum = txtBox.Text;
                    bool isError = true;
                    // Rules in order: empty, any non-digit, then a leading zero on more than one
                    // digit. For example "0" passes, "01" is refused and "1a" is refused as
                    // non-numeric.
                    if (strNum.Length == 0)
                    {
                        noticeStr = string.Format("There has vacant item.");
                    }
                    else if(!isNum(strNum))
                    {
                        noticeStr = string.Format("Can't input contains non-numeric: {0}", strNum);
                    }
                    else if (strNum.Length > 1 && strNum[0] == '0')
                    {
                        noticeStr = string.Format("Illegal input Numbers: {0}", strNum);
                    }
                    else
                    {
                        isError = false;
                    }
                    // The slot is written even when empty, so correcting a box clears its old
                    // error.
                    mPkgVersionNoticeMsg[noticeindex] = noticeStr;
                    if (isError)
                    {
                        labVersionNotice.Content = noticeStr;
                    }
                    else
                    {
                        // On success the label shows the first stored error from the other boxes.
                        // If all four slots are empty, the last pass also checks for boxes never
                        // typed into, since those have an empty slot but empty text.
                        for (int i = 0; i < mPkgVersionNoticeMsg.Length; i++)
                        {
                            if (mPkgVersionNoticeMsg[i].Length > 0)
                            {
                                labVersionNotice.Content = mPkgVersionNoticeMsg[i];
                                break;
                            }
                            if (i == mPkgVersionNoticeMsg.Length - 1)
                            {
                                if (isVacantItemInVersion())
                                {
                                    noticeStr = "There has vacant item.";
                                }
                                else
                                {
                                    noticeStr = string.Empty;
                                }
                                labVersionNotice.Content = noticeStr;
                            }
                        }
                    }
                    // The Version flag only drives the empty-field prompts. updateInfoIntegrity
                    // counts the version as passed by reading labVersionNotice.
                    mIsInputChecked.Version = true;
                    if (!mIsInputChecked.Type)
                    {
                        noticeTheItemNoInput(labTypeNotice);
                    }
                    break;

                // A valid existing folder fills both file lists. An empty folder still passes, but
                // it shows a notice and leaves both lists disabled.
                case "textSourcePath":
                    if (txtBox.Text.Length > 0)
                    {
                        if (System.IO.Directory.Exists(txtBox.Text) == true)
                        {
                            // Lists file names only from the top level of the folder, not from
                            // subfolders.
                            String[] strFileList = getFileNames(txtBox.Text);
                            fillComboBox(strFileList, comboBoxDeploy, false);
                            fillComboBox(strFileList, comboBoxResultScript, true);
                            if(strFileList.Length == 0)
                            {
                                noticeStr = "No deploy file at this path!";
                            }
                        }
                        else
                        {
                            // A missing folder empties both lists, so no stale file from an
                            // earlier folder can stay selectable.
                            noticeStr = "This path does not exist!";
                            fillComboBox(new String[0], comboBoxDeploy, false);
                            fillComboBox(new String[0], comboBoxResultScript, true);
                        }
                    }
                    else
                    {
                        noticeStr = NOTICE_CANNOT_EMPTY;
                    }
                    labSourceNotice.Content = noticeStr;
                    mIsInputChecked.Source = true;
                    if (!mIsInputChecked.Type)
                    {
                        noticeTheItemNoInput(labTypeNotice);
                    }
                    if (!mIsInputChecked.Version)
                    {
                        noticeTheItemNoInput(labVersionNotice);
                    }
                    break;
                // The output path only has to exist. Whether it lies inside the source folder is
                // checked in GenerateClick.
                case "textOutPath":
                    if (txtBox.Text.Length > 0)
                    {
                        if (System.IO.Directory.Exists(txtBox.Text) == false)
                        {
                            noticeStr = "This path does not exist!";
                        }
                    }
                    else 
                    {
                        noticeStr = NOTICE_CANNOT_EMPTY;
                    }
                    labOutNotice.Content = noticeStr;
                    mIsInputChecked.Out = true;
                    // Editing the output path flags the type, source and deploy inputs as empty if
                    // they are still untouched, which gives the form its top-to-bottom prompt
                    // order.
                    if (!mIsInputChecked.Type)
                    {
                        noticeTheItemNoInput(labTypeNotice);
                    }
                    if (!mIsInputChecked.Source)
                    {
                        noticeTheItemNoInput(labSourceNotice);
                    }
                    if (!mIsInputChecked.Deploy)
                    {
                        noticeTheItemNoInput(labDeployNotice);
                    }
                    break;
            }
            updateInfoIntegrity();
        }

        /// <summary>
        /// Replaces all items in cb. With selectedNAValue the N/A item comes first and is selected,
        /// so the result-script list always has a selection, even with no files. The box is
        /// disabled when contentList is empty.
        /// </summary>
        private void fillComboBox(String[] contentList,ComboBox cb , bool selectedNAValue)
        {
            cb.Items.Clear(); 
            if(selectedNAValue)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = NA_STRING;
                cbi.IsSelected = true ;
                cb.Items.Add(cbi);
            }
            if (contentList.Length > 0)
            {
                cb.IsEnabled = true;
                foreach(string fileName in contentList)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = fileName;
                    cb.Items.Add(cbi);
                }
            }
            else
            {
                cb.IsEnabled = false;
            }
        }
        /// <summary>
        /// True when any of the four version boxes has no text. The content of the boxes is not
        /// checked here.
        /// </summary>
        private bool isVacantItemInVersion()
        {
            string firstNum = text1stVersion.Text;
            string secNum = text2ndVersion.Text;
            string thirdNum = text3rdVersion.Text;
            string fourthNum = text4thVersion.Text;
            if (firstNum.Length == 0 || secNum.Length == 0 || thirdNum.Length == 0 || fourthNum.Length == 0)
            {
                return true;
            }
            return false;
        }
        private string getVersion()
        {
            string firstNum = text1stVersion.Text;
            string secNum = text2ndVersion.Text;
            string thirdNum = text3rdVersion.Text;
            string fourthNum = text4thVersion.Text;
            string version = string.Format("{0}.{1}.{2}.{3}", firstNum, secNum, thirdNum, fourthNum);

            return version;
        }

        private string getArch()
        {
            string arch = string.Empty;
            ComboBoxItem cbi = null;

            // Index 0 and no selection (-1) both give an empty arch, so the first item counts as
            // no architecture.
            if (comboBoxArch.SelectedIndex > 0)
            {
                cbi   = (ComboBoxItem)comboBoxArch.SelectedItem;
                arch  = (string)cbi.Content;
            }
            return arch;
        }
        
        /// <summary>
        /// Returns an empty string when the installer row is hidden or when neither tool button is
        /// checked, as with the default rbNA.
        /// </summary>
        private string getInstallerTool()
        {
            string installerTool = string.Empty;
            if (InstallerBox.Visibility == Visibility.Visible)
            {
                if (rbInnoSetup.IsChecked == true)
                {
                    installerTool = "Inno Setup";
                }
                if (rbAdvInstler.IsChecked == true)
                {
                    installerTool = "Advanced Installer";
                }
            }
            return installerTool;
        }

        /// <summary>
        /// Used to flag an input the user skipped, with the same text as an emptied field.
        /// </summary>
        private void noticeTheItemNoInput(Label screen)
        {
            screen.Content = NOTICE_CANNOT_EMPTY;
        }
        /// <summary>
        /// Counts the inputs that pass and divides by the number that apply. The null tests let
        /// this run while some named controls are still unassigned.
        /// </summary>
        private void updateInfoIntegrity()
        {
            int fullCountOfInput = 0;
            // Seven inputs: type, version, OS, source, deploy, output and result script.
            int countOfInputInfo = 7;

            if (labTypeNotice != null)
            {
                string str = (string)labTypeNotice.Content;
                if (mIsInputChecked.Type && str != null && str.Length == 0)
                {
                    fullCountOfInput++;                     //add package type can pass legality rules. 
                }
            }
            if (labVersionNotice != null)
            {
                string str = (string)labVersionNotice.Content;
                if (str != null && str.Length == 0)
                {
                    fullCountOfInput++;                     //add version can pass legality rules. 
                }
            }
            if (labOSNotice != null)
            {
                string str = (string)labOSNotice.Content;
                // Outside 'Assign' mode the OS input is dropped from the total, so six inputs
                // apply. Inside it, the OS input passes only while its notice is empty.
                if (!mIsInputChecked.OS)                    //OS os choosen may at "Assigned" state(counted two controls) or "not assigned" state(counted one controls). 
                {
                    countOfInputInfo--;
                }
                else if (str != null && str.Length == 0)
                {
                    fullCountOfInput++;
                }
            }
            if (labSourceNotice != null)
            {
                string str = (string)labSourceNotice.Content;
                if (mIsInputChecked.Source && str != null && str.Length == 0)
                {
                    fullCountOfInput++;                                 //add source directory can pass legality rules. 
                }
            }
            // Deploy passes as soon as any file is selected. The flag is set in
            // DeploySelectedChanged.
            if (mIsInputChecked.Deploy)                                 //not detail check whether can pass the legality rules, just check any file is selected.
            {
                fullCountOfInput++;
            }
            if (labOutNotice != null)
            {
                string str = (string)labOutNotice.Content;
                if (mIsInputChecked.Out && str != null && str.Length == 0)
                {
                    fullCountOfInput++;                                 //add output directory can pass legality rules. 
                }
            }
            if (mIsInputChecked.ResultScript)                           //result script shoud be N/A or any file inputted. 
            {
                fullCountOfInput++;
            }

            // Integer percentage. With 6 inputs and 5 passing, 500 / 6 gives 83. Only when every
            // applicable input passes does it reach exactly 100.
            InfoIntegrity = fullCountOfInput * 100 / countOfInputInfo;
            if (btnGenerate != null)
            {
                // Generate is enabled only at exactly 100.
                if (InfoIntegrity == 100)
                {
                    btnGenerate.IsEnabled = true;
                }
                else
                {
                    btnGenerate.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// Both expander handlers change the height by 80, so that each expand matched by a
        /// collapse returns the window to its size.
        /// </summary>
        private void AdvanceOptionExpandHandle(object sender, RoutedEventArgs e)
        {
            this.Height += 80;
        }

        private void AdvanceOptionCollapsedHandle(object sender, RoutedEventArgs e)
        {
            this.Height -= 80;
        }

        /// <summary>
        /// Rechecks the result script first, so the recount uses the new value of
        /// mIsInputChecked.ResultScript.
        /// </summary>
        private void ResultScriptSelectedChanged(object sender, RoutedEventArgs e)
        {
            ResultSccriptLegalCheck();
            updateInfoIntegrity();
        }

        /// <summary>
        /// Decides whether the result-script choice passes. The script must differ from the deploy
        /// file, and the reboot option needs a real script instead of N/A, even when no deploy file
        /// is selected. On failure it writes the reason and opens the advanced options so the
        /// notice can be seen.
        /// </summary>
        private bool ResultSccriptLegalCheck()
        {
            bool ret = true;
            bool isReboot = checkBoxReboot.IsChecked.Value;
            if (comboBoxDeploy.SelectedIndex != -1)
            {
                ComboBoxItem deployFile = (ComboBoxItem)comboBoxDeploy.SelectedItem;
                ComboBoxItem resultScript = (ComboBoxItem)comboBoxResultScript.SelectedItem;
                string str = (string)resultScript.Content;
                // Compares names only. Picking "setup.exe" for both deploy and result script
                // fails.
                if (str.Equals(deployFile.Content))
                {
                    ret = false;
                    labResultScriptNotice.Content = "Result script can not be the same as deploy file.";
                    epAdvanceOption.IsExpanded = true;
                }
                else if (str.Equals(NA_STRING))
                {
                    if (isReboot)
                    {
                        ret = false;
                        labResultScriptNotice.Content = "Result script is required(Reboot option need it).";
                        epAdvanceOption.IsExpanded = true;
                    }
                }
            }
            else  if (isReboot)
            {
                ret = false;
                labResultScriptNotice.Content = "Result script is required(Reboot option need it).";
                epAdvanceOption.IsExpanded = true;
            }
            // Stores the result for updateInfoIntegrity, and clears the notice only on success, so
            // an old reason never stays next to a passing choice.
            mIsInputChecked.ResultScript = ret;
            if (ret)
            {
                labResultScriptNotice.Content = "";
            }
            return ret;
        }

        /// <summary>
        /// Shows the required marker while reboot is checked, then rechecks the result script,
        /// because the reboot flag changes whether N/A passes.
        /// </summary>
        private void rebootFlagChanged(object sender, RoutedEventArgs e)
        {
            if (checkBoxReboot.IsChecked.Value)
            {
                resultScriptRequiredFlag.Visibility = Visibility.Visible;
            }
            else
            {
                resultScriptRequiredFlag.Visibility = Visibility.Collapsed;
            }
            ResultSccriptLegalCheck();
            updateInfoIntegrity();
        }

        /// <summary>
        /// Returns the names, without paths, of the files directly in the folder. It returns an
        /// empty array when the folder does not exist.
        /// </summary>
        private String[] getFileNames(string directoryPath)
        {
            String[] strFile = new String[0];
            if (System.IO.Directory.Exists(directoryPath))
            {
                System.IO.DirectoryInfo dir = new DirectoryInfo(directoryPath);
                System.IO.FileInfo[] fileInfo = dir.GetFiles();
                int count = fileInfo.Length;
                string[] arrayfileList = new string[count];
                for (int i = 0; i < count; i++)
                {
                    arrayfileList[i] = fileInfo[i].Name;
                }
                strFile = arrayfileList;
            }
            return strFile;
        }

        /// <summary>
        /// True when every character is an ASCII digit 0 to 9. Empty input returns true, so callers
        /// test length first.
        /// </summary>
        private bool isNum(string strNum)
        {
            for (int i = 0; i < strNum.Length; i++)
            {
                if (strNum[i] < '0' || strNum[i] > '9')
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when any character is not an ASCII digit, ASCII letter or '_'. For example "fw_2"
        /// gives false and "fw-2" gives true. Empty input gives false.
        /// </summary>
        private bool isHasIllegalChar(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] < '0' || str[i] > '9')        //number 
                {
                    if (str[i] < 'a' || str[i] > 'z') //lower case letter 
                    {
                        if (str[i] < 'A' || str[i] > 'Z')//upper case letter 
                        {
                            if (str[i] != '_')              //under score
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
