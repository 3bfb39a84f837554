namespace BririTix
{
    /// <summary>
    /// Host of the web client, kept in the session variables.
    /// </summary>
    internal class ClientHost
    {
    }
}
