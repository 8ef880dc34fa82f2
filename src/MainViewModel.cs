/*
 * Holds page-bound state: a license flag in a static field, shared by every instance, and a loaded
 * flag that LoadData sets.
 */
using System;
using System.ComponentModel;

namespace PhilipsRemoteControl
{
    public class MainViewModel : INotifyPropertyChanged
    {
        public MainViewModel()
        {

        }

        private static bool _isTrial = true;
        public bool IsFull
        {
            get
            {
                // The getter negates the stored flag while the setter stores its value unchanged,
                // so assigning true reads back false.
                return !_isTrial;
            }
            set
            {
                _isTrial = value;
            }
        }

        public bool IsDataLoaded
        {
            get;
            private set;
        }

        public void LoadData()
        {
            IsDataLoaded = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the delegate first stops an unsubscribe between check and call from causing
            // a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
