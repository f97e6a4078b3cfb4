// Small working replacement of Gamelogic Extensions' generator interfaces: what Gamelogic.BatchGenerator<T> implements.
namespace Gamelogic
{
	public interface IGenerator
	{
		object Next();
	}

	public interface IGenerator<out T> : IGenerator
	{
	}
}
