namespace LorbeRel.Views.Login
{
    public partial class LoginView
    {
        /// <summary>
        /// The create-account button runs the view model's RegisterCommand (the browser sign-up).
        /// </summary>
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
