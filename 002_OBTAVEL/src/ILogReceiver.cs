// Receiver of a component's internal log lines (ad providers and their listeners).
namespace OBTAVEL
{
	public interface ILogReceiver
	{
		void Log(string message);
		void Warning(string message);
	}
}
