namespace Quaderex
{
	/// <summary>
	/// Base class of all events dispatched by the web client.
	/// </summary>
	public abstract partial class OrbitEvent
	{
	}
}
