/*
 * Represents one story or task in a two-level selection tree. It keeps selection consistent across
 * levels by reacting to its own Selected notifications. Selecting a task selects its story, which
 * is found by ParentID among ViewModelLocator.MainStatic's top-level items. Deselecting a story
 * deselects all its children, but selecting a story does not select its tasks.
 */
namespace SubVersionOne.ViewModel
{
  using GalaSoft.MvvmLight;
  using System;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;

  public class SelectableItemViewModel : ViewModelBase
  {
    private string _ID;

    private string _Name;

    private string _Description;

    private string _Url;

    private bool _Selected;

    private string _Status;

    private string _ParentID;

    private ObservableCollection<SelectableItemViewModel> _Children;

    /// <summary>
    /// Children starts as an empty collection, and the item listens to its own PropertyChanged to
    /// apply the selection rules.
    /// </summary>
    public SelectableItemViewModel()
      : base()
    {
      _Children = new ObservableCollection<SelectableItemViewModel>();
      PropertyChanged += SelectableItemViewModel_PropertyChanged;
    }

    void SelectableItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Selected")
      {
        if (ParentID != null)
        {
          if (this.Selected)
          {
            // Only top-level items are searched, and IDs match case-insensitively, so "s-1" finds
            // "S-1". When nothing matches, the child stays selected on its own.
            var parent = SubVersionOne.ViewModelLocator.MainStatic.Items.FirstOrDefault(x => String.Compare(x.ID, this.ParentID, StringComparison.OrdinalIgnoreCase) == 0);
            if (parent != null)
            {
              // This runs the parent's own handler, which does nothing more because the parent is
              // now selected.
              parent.Selected = true;
            }
          }
        }
        if (Children != null && Children.Any())
        {
          if (!Selected)
          {
            foreach (var item in Children)
            {
              // Each child's own handler runs in turn, but a deselected child never touches its
              // parent, so the cascade ends there.
              item.Selected = false;
            }
          }
        }
      }
    }

    public bool Selected
    {
      get
      {
        return this._Selected;
      }
      // The notification is raised even when the value is unchanged, so the selection rules run on
      // every assignment.
      set
      {
        this._Selected = value;
        this.RaisePropertyChanged(() => this.Selected);
      }
    }

    public string Url
    {
      get
      {
        return _Url;
      }
      set
      {
        _Url = value;
        this.RaisePropertyChanged(() => this.Url);
      }
    }

    public string ID
    {
      get
      {
        return _ID;
      }
      set
      {
        _ID = value;
        this.RaisePropertyChanged(() => this.ID);
      }
    }

    public string Name
    {
      get
      {
        return this._Name;
      }
      set
      {
        this._Name = value;
        this.RaisePropertyChanged(() => this.Name);
      }
    }

    public string Status
    {
      get
      {
        return _Status;
      }
      set
      {
        _Status = value;
        this.RaisePropertyChanged(() => this.Status);
      }
    }

    /// <summary>
    /// Combines ID and Name, for example "S-1:Fix".
    /// </summary>
    public virtual string DisplayName
    {
      get
      {
        return string.Format("{0}:{1}", ID, Name);
      }
    }

    public string Description
    {
      get
      {
        return _Description;
      }
      set
      {
        _Description = value;
        this.RaisePropertyChanged(() => this.Description);
      }
    }

    public ObservableCollection<SelectableItemViewModel> Children
    {
      get
      {
        return _Children;
      }
      set
      {
        _Children = value;
        this.RaisePropertyChanged(() => this.Children);
      }
    }

    public string ParentID
    {
      get
      {
        return this._ParentID;
      }
      set
      {
        this._ParentID = value;
        this.RaisePropertyChanged(() => this.ParentID);
      }
    }
  }
}
