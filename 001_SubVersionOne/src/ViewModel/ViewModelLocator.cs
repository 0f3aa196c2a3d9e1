/*
 * Registers MainViewModel with the SimpleIoc container and serves it through Main. That instance
 * is separate from the one SubVersionOne.ViewModelLocator.MainStatic creates, which is the one the
 * selection and message code reads.
 */
namespace SubVersionOne.ViewModel
{
  using GalaSoft.MvvmLight;
  using GalaSoft.MvvmLight.Ioc;

  using CommonServiceLocator;

  using SubVersionOne.ViewModel;

  public class ViewModelLocator
  {
    public ViewModelLocator()
    {

      ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

      SimpleIoc.Default.Register<MainViewModel>();
    }

    public MainViewModel Main
    {
      get
      {
        return ServiceLocator.Current.GetInstance<MainViewModel>();
      }
    }

    public static void Cleanup() { }
  }
}
