namespace SubVersionOne
{
  using GalaSoft.MvvmLight;
  using GalaSoft.MvvmLight.Ioc;

  using CommonServiceLocator;
  using System;
  using SubVersionOne.ViewModel;

  /// <summary>
  /// Hands out lazily created static instances. Main in SubVersionOne.ViewModel.ViewModelLocator
  /// comes from SimpleIoc instead, so the two Main properties return different MainViewModel
  /// objects.
  /// </summary>
  public class ViewModelLocator
  {
    #region Static

    private static MainViewModel _MainViewModel;

    /// <summary>
    /// Gets the Main property.
    /// </summary>
    public static MainViewModel MainStatic
    {
      get
      {
        if (_MainViewModel == null)
        {
          CreateMain();
        }

        return _MainViewModel;
      }
    }

    /// <summary>
    /// Gets the Main property.
    /// </summary>
    public MainViewModel Main
    {
      get
      {
        return ViewModelLocator.MainStatic;
      }
    }

    /// <summary>
    /// Creates the Main instance if it does not exist yet.
    /// </summary>
    public static void CreateMain()
    {
      // _Create keeps an existing instance, so calling this again never replaces the main view
      // model.
      _MainViewModel = _Create<MainViewModel>(_MainViewModel);
    }

    public static void CleanupMain()
    {
    }
    #endregion
    #region Static

    /// <summary>
    /// This is not the object behind MainStatic.Settings, which MainViewModel loads from local
    /// storage. The settings panel, SaveSettings, the fetch and the message use only that one.
    /// </summary>
    private static SettingsViewModel _SettingsViewModel;

    /// <summary>
    /// Gets the Settings property.
    /// </summary>
    public static SettingsViewModel SettingsStatic
    {
      get
      {
        if (_SettingsViewModel == null)
        {
          CreateSettings();
        }

        return _SettingsViewModel;
      }
    }

    /// <summary>
    /// Gets the Settings property.
    /// </summary>
    public SettingsViewModel Settings
    {
      get
      {
        return ViewModelLocator.SettingsStatic;
      }
    }

    /// <summary>
    /// Creates the Settings instance if it does not exist yet.
    /// </summary>
    public static void CreateSettings()
    {
      _SettingsViewModel = _Create<SettingsViewModel>(_SettingsViewModel);
    }

    public static void CleanupSettings()
    {
    }
    #endregion
    #region Ctor
    /// <summary>
    /// Initializes a new instance of the ViewModelLocator class.
    /// </summary>
    public ViewModelLocator()
    {
    }

    /// <summary>
    /// Create a new instance if null.
    /// </summary>
    private static T _Create<T>(T instance) where T : class
    {
      // Needs a public parameterless constructor, or Activator throws.
      if (instance == null)
      {
        return Activator.CreateInstance<T>();
      }

      return instance;
    }

    #endregion


    #region Util
    public static void Cleanup()
    {
    }
    #endregion
  }
}
