using CommonServiceLocator;

using AlneTro.ViewModel.CreateCurriculumViewModels;
using AlneTro.ViewModel.Update;

using GalaSoft.MvvmLight.Ioc;


namespace AlneTro.ViewModel
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SimpleIoc.Default.Register<MainWindowViewModel>();
            SimpleIoc.Default.Register<CreateCurriculumViewModel>();
            SimpleIoc.Default.Register<MarkerViewModel>();
            SimpleIoc.Default.Register<UpdateViewModel>();
            SimpleIoc.Default.Register<ServiceRenewalViewModel>();
        }

        public MainWindowViewModel MainWindow => ServiceLocator.Current.GetInstance<MainWindowViewModel>();

        public CreateCurriculumViewModel CreateCurriculum => ServiceLocator.Current.GetInstance<CreateCurriculumViewModel>();

        public MarkerViewModel Marker => ServiceLocator.Current.GetInstance<MarkerViewModel>();
        public UpdateViewModel Update => ServiceLocator.Current.GetInstance<UpdateViewModel>();
        public static ServiceRenewalViewModel ServiceRenewalViewModel => ServiceLocator.Current.GetInstance<ServiceRenewalViewModel>();
        public static void Cleanup()
        {
        }
    }
}
