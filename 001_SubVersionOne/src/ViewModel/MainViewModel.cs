/*
 * Holds the dialog's state: login credentials, settings, and the item tree restored from local
 * storage. It also turns the selected items into a text message, and CloseDialog hands that
 * message to OnClose subscribers. When building the message, the IncludeStatus flag is read
 * through ViewModelLocator.MainStatic, not through this instance's own Settings property.
 */
namespace SubVersionOne.ViewModel
{
  using GalaSoft.MvvmLight;
  using System;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Text;

  public class MainViewModel : ViewModelBase
  {
    public event EventHandler<string> OnClose;

    private bool _IsBusy = false;

    #region Ctor

    /// <summary>
    /// Settings and items come from LocalStorageProvider, while credentials start as a fresh
    /// VersionOneCredentials object.
    /// </summary>
    public MainViewModel()
    {
      this.Credentials = new VersionOneCredentials();
      this.Settings = LocalStorageProvider.LoadSettings();
      var items = LocalStorageProvider.Load();
      if (items.Any())
      {
        this.Items = new ObservableCollection<SelectableItemViewModel>(items);
      }
      else
      {
        this.Items = new ObservableCollection<SelectableItemViewModel>();
      }
    }

    #endregion

    /// <summary>
    /// Does nothing when no handler is attached. Otherwise the message is built at close time, from
    /// the selection as it stands then.
    /// </summary>
    public void CloseDialog()
    {
      if (OnClose != null)
      {
        this.OnClose(this, this.GetMessage());
      }
    }
    public bool IsBusy
    {
      get
      {
        return this._IsBusy;
      }
      set
      {
        this._IsBusy = value;
        this.RaisePropertyChanged(() => this.IsBusy);
      }
    }

    private VersionOneCredentials _Credentials;

    public VersionOneCredentials Credentials
    {
      get
      {
        return _Credentials;
      }
      set
      {
        _Credentials = value;
        this.RaisePropertyChanged(() => this.Credentials);
      }
    }
    private SettingsViewModel _Settings;

    public SettingsViewModel Settings
    {
      get
      {
        return _Settings;
      }
      set
      {
        _Settings = value;
        this.RaisePropertyChanged(() => this.Settings);
      }
    }

    private ObservableCollection<SelectableItemViewModel> _Items;

    public ObservableCollection<SelectableItemViewModel> Items
    {
      get
      {
        return _Items;
      }
      set
      {
        _Items = value;
        this.RaisePropertyChanged(() => this.Items);
      }
    }

    /// <summary>
    /// Lists the selected top-level items, each followed by its selected children, then the
    /// selected children whose parent is not selected. With IncludeStatus on and a status present,
    /// item S-1 with status Done and name Fix gives "S-1:Done", a newline and "Fix"; otherwise it
    /// gives "S-1\nFix". Each entry ends with AppendLine's line break.
    /// </summary>
    public string GetMessage()
    {
      try
      {
        
        var sb = new StringBuilder();

        foreach (SelectableItemViewModel s in Items.Where(x => x.Selected))
        {
          if (SubVersionOne.ViewModelLocator.MainStatic.Settings.IncludeStatus && !String.IsNullOrEmpty(s.Status))
          {
            sb.AppendLine(s.ID + ":" + s.Status + Environment.NewLine + s.Name);
          }
          else
          {
            sb.AppendLine(s.ID + "\n" + s.Name);
          }
          foreach (SelectableItemViewModel c in s.Children.Where(x => x.Selected))
          {
            if (SubVersionOne.ViewModelLocator.MainStatic.Settings.IncludeStatus && !String.IsNullOrEmpty(c.Status))
            {
              sb.AppendLine(c.ID + ":" + c.Status + Environment.NewLine + c.Name);
            }
            else
            {
              sb.AppendLine(c.ID + "\n" + c.Name);
            }
          }
        }
        // These are children left selected while their parent is not, for example when
        // SelectableItemViewModel's parent lookup found no match.
        foreach (SelectableItemViewModel s in Items.Where(x => !x.Selected))
        {
          foreach (SelectableItemViewModel c in s.Children.Where(x => x.Selected))
          {
            if (SubVersionOne.ViewModelLocator.MainStatic.Settings.IncludeStatus && !String.IsNullOrEmpty(c.Status))
            {
              sb.AppendLine(c.ID + ":" + c.Status + Environment.NewLine + c.Name);
            }
            else
            {
              sb.AppendLine(c.ID + "\n" + c.Name);
            }
          }
        }
        return sb.ToString();
      }
      catch(Exception err)
      {
        EventLogger.Error(err);
        return String.Empty;
      }
    }
  }
}
