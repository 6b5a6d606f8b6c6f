namespace TPCore_Wrapper
{
    /// <summary>
    /// The application object MainWindow keeps a field of; nothing sets or reads it yet.
    /// </summary>
    public class TP_Application
    {
    }
}
