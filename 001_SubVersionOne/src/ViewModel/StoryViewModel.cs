/*
 * Holds one story's ID, name, description, selection flag and child task view models for data
 * binding. Each setter stores the value and then raises a change notification under its property's
 * name, and DisplayName is derived from StoryID and Name on each read.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace SubVersionOne.ViewModel
{


    [Serializable()]
    public class StoryViewModel : ViewModelBase
    {
        private string _StoryID;
        private string _Name;
        private string _Description;


        private bool _Selected;
        /// <summary>
        /// The notification is raised on every assignment, even when the value is unchanged.
        /// </summary>
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        public string StoryID
        {
            get
            {
                return this._StoryID;
            }
            set
            {
                _StoryID = value;
                RaisePropertyChanged("StoryID");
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

        /// <summary>
        /// Composed on each read, e.g. StoryID "S-12" and Name "Login" give "S-12:Login"; a null
        /// part formats as empty. No notification is raised under this name.
        /// </summary>
        public string DisplayName
        {
                get { return String.Format("{0}:{1}", StoryID, Name); }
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

        /// <summary>
        /// Null until assigned. Replacing it notifies Tasks, while adds and removes are reported by
        /// the collection itself.
        /// </summary>
        ObservableCollection<TaskViewModel> _Tasks;
        /// <summary>
        /// The <see cref="Tasks" /> collection.
        /// </summary>
        public ObservableCollection<TaskViewModel> Tasks
        {
            get
            {
                return this._Tasks;
            }
            set
            {
                this._Tasks = value;
                RaisePropertyChanged("Tasks");
            }
        }





    }
}
