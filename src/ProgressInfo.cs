/*
 * Holds one bar's percent and action text and raises PropertyChanged on every set, even when the
 * value is unchanged, so WPF bindings refresh.
 */
using System;
using System.ComponentModel;

namespace OTAPackager
{
    class ProgressInfo : INotifyPropertyChanged
    {
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Starts at 0 with empty action text, so bound controls show no progress before the first
        /// update.
        /// </summary>
        private int percent = 0;
        public int Percent
        {
            get { return percent; }
            set
            {
                percent = value;
                // The null check skips notification when nothing is subscribed.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Percent"));
                }
            }
        }

        private string action = string.Empty;
        public string Action
        {
            get { return action; }
            set
            {
                action = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Action"));
                }
            }
        }

        public ProgressInfo() { }
    }
}
