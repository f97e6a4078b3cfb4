// The game's name for the framework's purchase hub.
namespace OBTAVEL
{
	public class BillingManager : IAP.BillingManagerBase {}
}
