namespace LorbeRel.Views.Login
{
    public partial class LoginView
    {
        /// <summary>
        /// By Caliburn.Micro convention, the button named ShowSignUpScreen invokes the view model
        /// method of the same name.
        /// </summary>
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
