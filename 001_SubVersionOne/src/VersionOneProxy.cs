/*
 * Fetches the current Windows user's stories, and optionally their tasks, from a repository and
 * turns them into a sorted two-level tree of selectable view models. GetWorkItems runs the whole
 * fetch on a thread-pool task. Credentials come from a stored login or the main view model, while
 * the owner filter comes from the Windows identity. The tree depth follows
 * ViewModelLocator.MainStatic's IncludeChildren setting as it stands when the task runs.
 */
namespace SubVersionOne
{
  using SubVersionOne.Model;
  using SubVersionOne.Repository;
  using SubVersionOne.ViewModel;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Security.Principal;
  using System.Threading.Tasks;
  using VersionOne.SDK.ObjectModel.Filters;

  public static class VersionOneProxy
  {
    public static string LoggedInUser
    {
      get
      {
        return new Upn(WindowsIdentity.GetCurrent().Name).Username;
      }
    }

    public static Task<List<SelectableItemViewModel>> GetWorkItems()
    {
      return System.Threading.Tasks.Task.Run(() =>
      {
        // The stored login, or else the one typed on the login panel.
        VersionOneCredentials password = PasswordManager.GetPassword() ?? ViewModelLocator.MainStatic.Credentials;
        Upn upn = new Upn(WindowsIdentity.GetCurrent().Name);
        VersionOneSettings versionOneSettings = new VersionOneSettings()
        {
          Endpoint = password.ApplicationUrl,
          Username = password.UserName,
          Password = password.Password
        };
        // That login authenticates, but stories are matched against the Windows username,
        // and only those with status "ACTV" are fetched.
        IEnumerable<SubVersionOne.Model.Story> stories = VersionOneProxy.repo.GetStories(versionOneSettings, new SubVersionOne.Model.StoryFilter()
        {
          Owner = upn.Username,
          Status = "ACTV"
        });
        List<SelectableItemViewModel> selectableItemViewModels = new List<SelectableItemViewModel>();
        // Stories are sorted by their Number string, not numerically, so "S-10" comes before
        // "S-9".
        foreach (SubVersionOne.Model.Story story in stories.OrderBy<SubVersionOne.Model.Story, string>((SubVersionOne.Model.Story x) => x.Number))
        {
          VersionOne.SDK.ObjectModel.Filters.TaskFilter taskFilter = new VersionOne.SDK.ObjectModel.Filters.TaskFilter();
          SelectableItemViewModel selectableItemViewModel = new SelectableItemViewModel()
          {
            ID = story.Number,
            Name = story.Name,
            Status = (story.TheStatus != null ? story.TheStatus.Name : string.Empty),
            Description = (story.TheScope != null ? story.TheScope.Name : string.Empty)
          };
          selectableItemViewModels.Add(selectableItemViewModel);
          selectableItemViewModel.Children = new ObservableCollection<SelectableItemViewModel>();
          // Tasks get no Status, so GetMessage always prints them without one. ParentID links each
          // task back to its story for the selection rules in SelectableItemViewModel.
          if (ViewModelLocator.MainStatic.Settings.IncludeChildren)
          {
            foreach (SubVersionOne.Model.Task task in 
              story.Children
              .OrderBy<SubVersionOne.Model.Task, string>((SubVersionOne.Model.Task x) => x.Number))
            {
              // Tasks with no number are left out of the tree.
              if (string.IsNullOrEmpty(task.Number))
                continue;
              selectableItemViewModel.Children.Add(new SelectableItemViewModel()
              {
                ID = task.Number,
                Name = task.Name,
                ParentID = story.Number
              });
            }
          }
        }
        return selectableItemViewModels;
      });
    }

    /// <summary>
    /// One repository is shared by every call and created once, when the class is first used.
    /// </summary>
    private static IVersionOneRepository repo = new VersionOneRepository();
  }
}
