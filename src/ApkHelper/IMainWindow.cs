namespace ApkHelper
{
    /// <summary>The main window as the dialogs reach it through LifetimeService.</summary>
    public interface IMainWindow
    {
        /// <summary>Greets the user logged in and refreshes the login area.</summary>
        void sayHello();
    }
}
