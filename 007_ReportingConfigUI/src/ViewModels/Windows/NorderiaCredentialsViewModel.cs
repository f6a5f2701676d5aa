using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace ReportingConfig.UI.ViewModels.Windows
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm/getstarted
    /// </para>
    /// </summary>
    public class NorderiaCredentialsViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// The <see cref="Username" /> property's name.
        /// </summary>
        public const string UsernamePropertyName = "Username";

        private string username;

        /// <summary>
        /// Gets the Username property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string Username
        {
            get
            {
                return username;
            }

            set
            {
                // Returns early on an unchanged value so that no change events fire.
                if (username == value)
                {
                    return;
                }

                // Changing is raised before the assignment and Changed after it, so listeners see
                // the old value first and then the new one.
                RaisePropertyChanging(UsernamePropertyName);
                username = value;
                RaisePropertyChanged(UsernamePropertyName);
            }
        }
        #endregion // Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the NorderiaCredentialsViewModel class.
        /// </summary>
        public NorderiaCredentialsViewModel()
        {
         
        }
        #endregion // Constructor
    }
}
