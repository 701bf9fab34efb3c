/*
 * Creates MainViewModel through the SimpleIoc container. Main returns the instance the container
 * holds, and SimpleIoc hands back the same default instance each time.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace Lecture.Update.ViewModel
{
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

        public static void Cleanup()
        {
        }
    }
}
