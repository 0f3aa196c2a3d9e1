/*
 * Holds two display flags. IncludeChildren decides whether tasks are fetched under stories, and
 * IncludeStatus decides whether statuses appear in the message.
 */
using GalaSoft.MvvmLight;
namespace SubVersionOne.ViewModel
{
public class SettingsViewModel : ViewModelBase
  {
    public bool IncludeChildren
    {
      get
      {
        return _InclueChildren;
      }
      set
      {
        _InclueChildren = value;
        this.RaisePropertyChanged(() => this.IncludeChildren);
      }
    }

    public bool IncludeStatus
    {
      get
      {
        return _IncludeStatus;
      }
      set
      {
        _IncludeStatus = value;
        this.RaisePropertyChanged(() => this.IncludeStatus);
      }
    }

    private bool _IncludeStatus = false;

    private bool _InclueChildren = true;

    /// <summary>
    /// Both flags end up true, because the constructor body runs after the field initializers and
    /// overrides IncludeStatus's initial false.
    /// </summary>
    public SettingsViewModel()
      : base()
    {
      IncludeChildren = true;
      IncludeStatus = true;
    }
  }
}
