using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace BelvaRo.MvvM.ViewModels
{
    /// <summary>
    /// The view models that live as long as the app, resolved through the service locator that
    /// App sets up over SimpleIoc.
    /// </summary>
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            SimpleIoc.Default.Register<LoginViewModel>();
        }

        public LoginViewModel Login
        {
            get { return ServiceLocator.Current.GetInstance<LoginViewModel>(); }
        }
    }
}
