/*
 * Holds one task's ID, name, description and selection flag for data binding, storing each set
 * value and then raising a change notification named after the property.
 */
using GalaSoft.MvvmLight;

namespace SubVersionOne.ViewModel
{
    public class TaskViewModel : ViewModelBase
    {
        private string _TaskID;
        private string _Name;
        private string _Description;


        private bool _Selected;
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        /// <summary>
        /// Built on each read from TaskID and Name, e.g. "T-3" and "Fix build" give "T-3:Fix
        /// build". Setting either of them raises no notification for this name.
        /// </summary>
        public string DisplayName
        {
                get { return string.Format("{0}:{1}", TaskID, Name); }
        }
        public string TaskID
        {
            get
            {
                return this._TaskID;
            }
            set
            {
                _TaskID = value;
                RaisePropertyChanged("TaskID");
            }
        }

        public string Name
        {
            get { return this._Name; }
            set
            {
                _Name = value;
                RaisePropertyChanged("Name");
            }
        }


        public string Description
        {
            get { return this._Description; }
            set
            {
                _Description = value;
                RaisePropertyChanged("Description");
            }
        }

    }
}
