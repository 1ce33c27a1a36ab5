/*
 * A WPF page that shows checkboxes for Windows, CentOS, Ubuntu and Poky versions, and a static
 * method that joins the IDs of ticked versions into one slash-separated string. The constructor
 * builds the four lists of OS items and binds each item to a checkbox whose IsChecked is bound to
 * IsSelected, so ticking a box writes back into the list. The lists are static, so GetAllCheckedOS
 * reads the lists of the most recently constructed page and returns an empty string before any
 * page exists. CheckedOSNum caps how many IDs are returned in total.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace OTAPackager
{
    /// <summary>
    /// os_select.xaml 的交互逻辑
    /// </summary>
    public partial class OS_Select : Page
    {
        private const string winName = "win";
        private const string centOSName = "CentOS";
        private const string ubuntuName = "Ubuntu";
        private const string pokyName = "Poky";
        /// <summary>
        /// Counts the IDs appended during the current GetAllCheckedOS call. It is shared across the
        /// getCheckedOS calls so that the cap applies over all four lists.
        /// </summary>
        private static int appendedOSNum = 0;
        public static int CheckedOSNum { get; set; }

        private static List<OS> winOSList;
        private static List<OS> centOSList;
        private static List<OS> ubuntuList;
        private static List<OS> pokyList;


        public static string GetAllCheckedOS()
        {
            // Reset on every call. Without it, a second call would start from the previous count
            // and return fewer IDs, or none.
            appendedOSNum = 0;
            string tmpStr = getCheckedOS(winOSList);
            string tmpStr1 = getCheckedOS(centOSList);

            // A slash is inserted only when both parts are non-empty. With only win7 ticked the
            // result is "win7", not "win7/".
            if(tmpStr.Length > 0 && tmpStr1.Length > 0)
            {
                tmpStr = string.Format("{0}/{1}", tmpStr, tmpStr1);
            }
            else
            {
                tmpStr += tmpStr1;
            }

            tmpStr1 = getCheckedOS(ubuntuList);

            if (tmpStr.Length > 0 && tmpStr1.Length > 0)
            {
                tmpStr = string.Format("{0}/{1}", tmpStr, tmpStr1);
            }
            else
            {
                tmpStr += tmpStr1;
            }

            // The joined order is win, CentOS, Ubuntu, Poky. Ticking win7 and Ubuntu-16.04 with a
            // cap of 2 gives "win7/Ubuntu-16.04".
            tmpStr1 = getCheckedOS(pokyList);

            if (tmpStr.Length > 0 && tmpStr1.Length > 0)
            {
                tmpStr = string.Format("{0}/{1}", tmpStr, tmpStr1);
            }
            else
            {
                tmpStr += tmpStr1;
            }

            return tmpStr;
        }
        private static string getCheckedOS(List<OS> osList)
        {
            string result = string.Empty;
            // A list is null until a page has been constructed, and is then treated as having
            // nothing ticked.
            if (osList != null)
            {
                // The loop stops as soon as the cap is reached, even partway through a list. With
                // CheckedOSNum = 1 and win7 and win10 both ticked, only "win7" is returned, and
                // the later lists add nothing.
                for (int i = 0; appendedOSNum < CheckedOSNum && i < osList.Count; i++)
                {
                    if (osList[i].IsSelected == true)
                    {
                        if (result.Length > 0)
                        {
                            result = string.Format("{0}/{1}", result, osList[i].ID);
                        }
                        else
                        {
                            result = osList[i].ID;
                        }
                        appendedOSNum++;
                    }
                }
            }

            return result;
        }

        public OS_Select()
        {
            try
            {
                InitializeComponent();
                initOSCheckBoxs();
            }
            catch(Exception ex)
            {
                // Any exception during construction is only printed. The page is still created,
                // possibly with some lists unbound.
                Console.WriteLine(ex.Message);
            }
   
        }

        private void initOSCheckBoxs()
        {
            // windows
            winOSList = new List<OS>
            {
                new OS { Name = winName, Version = "7", IsSelected = false},
                new OS { Name = winName, Version = "8", IsSelected = false},
                new OS { Name = winName, Version = "10", IsSelected = false}
            };
            bindingOSDataToUI(winOSList, listboxWinOS);
            // Ubuntu
            ubuntuList = new List<OS>
            {
                new OS { Name = ubuntuName, Version = "14.04", IsSelected = false},
                new OS { Name = ubuntuName, Version = "16.04", IsSelected = false}
            };
            bindingOSDataToUI(ubuntuList, listboxUbuntu);
            // CentOS
            centOSList = new List<OS>
            {
                new OS { Name = centOSName, Version = "6.5", IsSelected = false},
                new OS { Name = centOSName, Version = "7.3.1611", IsSelected = false}
            };
            bindingOSDataToUI(centOSList, listboxCentOS);
            // Poky
            pokyList = new List<OS>
            {
                new OS { Name = pokyName, Version = "1.5.3", IsSelected = false},
                new OS { Name = pokyName, Version = "1.7.1", IsSelected = false}
            };
            bindingOSDataToUI(pokyList, listboxPoky);
        }

        // 绑定os
        private void bindingOSDataToUI(List<OS> osList, ListBox targetListBox)
        {
            List<CheckBox> checkBoxList = new List<CheckBox>();

            foreach (OS os in osList)
            {
                CheckBox cb = new CheckBox();
                cb.Margin = new Thickness(0, 0, 5, 0);
                // Content shows the computed ID, for example "Ubuntu-14.04".
                cb.SetBinding(CheckBox.ContentProperty, new Binding("ID") { Source = os });
                cb.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected") { Source = os });
                checkBoxList.Add(cb);
            }
            // The checkboxes themselves are the items, so the ListBox displays them directly.
            targetListBox.ItemsSource = checkBoxList;
        }
    }

    class OS
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Version "10" gives "win10", and CentOS with "7.3.1611" gives "CentOS-7.3.1611".
        /// </summary>
        public string ID
        {
            get
            {
                // 对于win系统，版本号直接追加在名称后面
                if(Name == "win")
                {
                    return Name + Version;
                }
                else
                {
                    return Name + "-" + Version;
                }
            }
        }
    }
}
