/// <summary>
/// What DatabaseFactory asks of each store; each store answers with its own members.
/// </summary>
internal abstract class DatabaseBase
{
    public abstract bool IsConnected { get; }

    public abstract bool Connect(string connectionString);
}
