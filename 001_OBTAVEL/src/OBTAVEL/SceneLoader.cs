// The game's name for the framework's scene loader.
namespace OBTAVEL
{
	public class SceneLoader : SceneManagement.SceneLoaderBase {}
}
