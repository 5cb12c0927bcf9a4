namespace ErrorHandler
{
    /// <summary>
    /// The back end's error handler. TaskMaster creates one but calls none of its members.
    /// </summary>
    public class ErrorHandlerClass
    {
    }
}
