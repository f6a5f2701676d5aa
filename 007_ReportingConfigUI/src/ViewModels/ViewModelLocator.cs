/*
 * Exposes the application's view models as properties for views to bind to, with every object
 * coming from the MvvmLight SimpleIoc container. The static constructor points the common service
 * locator at SimpleIoc.Default, registers a report config repository (the design-time one in the
 * designer, the real one otherwise) and registers each view model type. Some view models are
 * resolved once into readonly fields when a locator instance is built, and their properties return
 * that stored object. The rest are looked up from the container on every property read.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

using ReportingConfig.Business.Repositories;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.UI.ViewModels.UserControls;
using ReportingConfig.UI.ViewModels.Windows;

namespace ReportingConfig.UI.ViewModels
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Field initializers call the container, so they depend on the registrations in the static
        /// constructor. C# runs the static constructor before the first instance is created, which
        /// means these lookups always find their types registered. Resolving eagerly also runs each
        /// view model's constructor when the locator is built. For ConnectionConfigListViewModel,
        /// for example, that constructor subscribes to messenger messages, so it is listening
        /// before any view shows it.
        /// </summary>
        private readonly ReportConfigViewModel reportConfigViewModel = ServiceLocator.Current.GetInstance<ReportConfigViewModel>();
        private readonly QueueNumbersViewModel queueNumbersViewModel = ServiceLocator.Current.GetInstance<QueueNumbersViewModel>();
        private readonly CustomFilterFieldsViewModel customFilterFieldsViewModel = ServiceLocator.Current.GetInstance<CustomFilterFieldsViewModel>();
        private readonly ConnectionConfigListViewModel connectionConfigListViewModel = ServiceLocator.Current.GetInstance<ConnectionConfigListViewModel>();
        private readonly ReportGenerationViewModel reportGenerationViewModel = ServiceLocator.Current.GetInstance<ReportGenerationViewModel>();
        private readonly TaskViewModel taskVM = ServiceLocator.Current.GetInstance<TaskViewModel>();
        private readonly DataProtectionDeleteViewModel dataProtectionDeleteVM = ServiceLocator.Current.GetInstance<DataProtectionDeleteViewModel>();

        /// <summary>
        /// These lookups work like the group above. They create and store the view model as soon as
        /// a locator is constructed, rather than when a binding first reads it.
        /// </summary>
        private readonly ColumnListViewModel columnsViewModel = ServiceLocator.Current.GetInstance<ColumnListViewModel>();
        private readonly HistoricalReportsViewModel historicalReportsViewModel = ServiceLocator.Current.GetInstance<HistoricalReportsViewModel>();
        private readonly ReportColumnsViewModel reportColumnsViewModel = ServiceLocator.Current.GetInstance<ReportColumnsViewModel>();
        private readonly ReportColumnViewModel reportColumnViewModel = ServiceLocator.Current.GetInstance<ReportColumnViewModel>();
        private readonly DbConnectionViewModel dbConnectionViewModel = ServiceLocator.Current.GetInstance<DbConnectionViewModel>();
        private readonly MailServerViewModel mailServerViewModel = ServiceLocator.Current.GetInstance<MailServerViewModel>();
        private readonly TaskExecSettingViewModel taskExecSettingViewModel = ServiceLocator.Current.GetInstance<TaskExecSettingViewModel>();
        /// <summary>
        /// The fully qualified type name and the short generic argument refer to the same Windows
        /// view model type.
        /// </summary>
        private readonly ReportingConfig.UI.ViewModels.Windows.FirstConfigDialogViewModel firstconfigDialogViewModel = ServiceLocator.Current.GetInstance<FirstConfigDialogViewModel>();

        /// <summary>
        /// Runs once per application domain, before any instance field initializer of this class.
        /// That makes it the single place where the container is set up.
        /// </summary>
        static ViewModelLocator()
        {
            // Must come before any ServiceLocator.Current call. Every GetInstance in this class
            // goes through ServiceLocator.Current and so ends up in SimpleIoc.Default.
            ServiceLocator.SetLocatorProvider( () => SimpleIoc.Default );
            
            // Lets the designer get a design-time repository, so view models built at design time
            // do not reach the real data source.
            if( ViewModelBase.IsInDesignModeStatic )
            {
                // Create design time view services and models
                if (!SimpleIoc.Default.IsRegistered<IReportConfigRepository>())
                    SimpleIoc.Default.Register<IReportConfigRepository, ReportConfigRepositoryDesign>();
            }
            else
            {
                // The IsRegistered guard keeps any repository registered earlier in the default
                // container. Only when none exists is the real implementation registered.
                if (!SimpleIoc.Default.IsRegistered<IReportConfigRepository>())
                    SimpleIoc.Default.Register<IReportConfigRepository, ReportConfigRepository>();
            }
            // Register ViewModels
            SimpleIoc.Default.Register<ReportConfigViewModel>();
            // View model registrations are not guarded because the static constructor runs only
            // once. Every type that a field or property below resolves must appear in this list,
            // or GetInstance fails.
            SimpleIoc.Default.Register<CallerFilterViewModel>();
            SimpleIoc.Default.Register<CustomFilterViewModel>();
            SimpleIoc.Default.Register<ProjectFilterViewModel>();
            SimpleIoc.Default.Register<ReportConfigListViewModel>();
            SimpleIoc.Default.Register<QueueListViewModel>();
            SimpleIoc.Default.Register<QueueNumbersViewModel>();
            SimpleIoc.Default.Register<NumberListViewModel>();
            SimpleIoc.Default.Register<VelvodexGroupListViewModel>();
            SimpleIoc.Default.Register<CallerFilterListViewModel>();
            SimpleIoc.Default.Register<CategoryFilterListViewModel>();
            SimpleIoc.Default.Register<ProjectFilterListViewModel>();
            SimpleIoc.Default.Register<MainWindowViewModel>();
            SimpleIoc.Default.Register<ReportDetailsViewModel>();
            SimpleIoc.Default.Register<ConnectionConfigListViewModel>();
            SimpleIoc.Default.Register<ReportGenerationViewModel>();
            SimpleIoc.Default.Register<TaskViewModel>();
            SimpleIoc.Default.Register<ColumnListViewModel>();
            SimpleIoc.Default.Register<HistoricalReportsViewModel>();
            SimpleIoc.Default.Register<ReportColumnsViewModel>();
            SimpleIoc.Default.Register<ReportColumnViewModel>();
            SimpleIoc.Default.Register<DbConnectionViewModel>();
            SimpleIoc.Default.Register<TaskExecSettingViewModel>();
            SimpleIoc.Default.Register<MailServerViewModel>();
            SimpleIoc.Default.Register<CustomFilterListViewModel>();
            SimpleIoc.Default.Register<CustomFilterFieldsViewModel>();
            SimpleIoc.Default.Register<FirstConfigDialogViewModel>();
            SimpleIoc.Default.Register<EmployeeListViewModel>();
            SimpleIoc.Default.Register<DatabaseListViewModel>();
            SimpleIoc.Default.Register<DataProtectionDeleteViewModel>();
        }

        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
        }

      
        /// <summary>
        /// Properties written as expression bodies calling GetInstance ask the container on each
        /// read. SimpleIoc keeps one default instance per registered type, so repeated reads hand
        /// back that same object.
        /// </summary>
        public ReportConfigListViewModel ReportConfigsVM => ServiceLocator.Current.GetInstance<ReportConfigListViewModel>();
        /// <summary>
        /// Properties backed by fields return the object resolved when this locator was
        /// constructed.
        /// </summary>
        public ReportConfigViewModel ReportConfigVM => reportConfigViewModel;
        public QueueListViewModel QueuesVM => ServiceLocator.Current.GetInstance<QueueListViewModel>();
        public QueueNumbersViewModel QueueNumbersVM => queueNumbersViewModel;
        public CustomFilterFieldsViewModel CustomFilterFieldsVM => customFilterFieldsViewModel;
        public CustomFilterListViewModel CustomFiltersVM => ServiceLocator.Current.GetInstance<CustomFilterListViewModel>();
        public CustomFilterFieldsViewModel CustomFilteFieldrsVM => customFilterFieldsViewModel;
        public NumberListViewModel NumbersVM => ServiceLocator.Current.GetInstance<NumberListViewModel>();
        public VelvodexGroupListViewModel VelvodexGroupsVM => ServiceLocator.Current.GetInstance<VelvodexGroupListViewModel>();
        public CallerFilterListViewModel CallerFiltersVM => ServiceLocator.Current.GetInstance<CallerFilterListViewModel>();
        public EmployeeListViewModel EmployeesVM => ServiceLocator.Current.GetInstance<EmployeeListViewModel>();
        public DatabaseListViewModel DatabasesVM => ServiceLocator.Current.GetInstance<DatabaseListViewModel>();
        public CallerFilterViewModel CallerFilterVM => ServiceLocator.Current.GetInstance<CallerFilterViewModel>();
        public CustomFilterViewModel CustomFilterVM => ServiceLocator.Current.GetInstance<CustomFilterViewModel>();
        public CategoryFilterListViewModel CategoryFiltersVM => ServiceLocator.Current.GetInstance<CategoryFilterListViewModel>();
        public ProjectFilterListViewModel ProjectFiltersVM => ServiceLocator.Current.GetInstance<ProjectFilterListViewModel>();
        public ProjectFilterViewModel ProjectFilterVM => ServiceLocator.Current.GetInstance<ProjectFilterViewModel>();
        public MainWindowViewModel MainWindowVM => ServiceLocator.Current.GetInstance<MainWindowViewModel>();
        public ReportDetailsViewModel ReportDetailsVM => ServiceLocator.Current.GetInstance<ReportDetailsViewModel>();
        public ReportGenerationViewModel ReportGenerationVM => reportGenerationViewModel;
        public TaskViewModel TaskVM => taskVM;
        public DataProtectionDeleteViewModel DataProtectionDeleteVM => this.dataProtectionDeleteVM;
        public ConnectionConfigListViewModel ConnectionConfigsVM => connectionConfigListViewModel;
        public ColumnListViewModel ColumnsVM => columnsViewModel;
        public HistoricalReportsViewModel HistoricalReportsVM => historicalReportsViewModel;
        public ReportColumnsViewModel ReportColumnsVM => reportColumnsViewModel;
        public ReportColumnViewModel ReportColumnVM => reportColumnViewModel;
        public DbConnectionViewModel DbConnectionVM => dbConnectionViewModel;
        public MailServerViewModel MailServerVM => mailServerViewModel;
        public TaskExecSettingViewModel TaskExecSettingVM => taskExecSettingViewModel;
        public FirstConfigDialogViewModel FirstConfigDialogVM => firstconfigDialogViewModel;

        /// <summary>
        /// Cleans up all the resources.
        /// </summary>
        public static void Cleanup()
        {
          
        }
    }
}
