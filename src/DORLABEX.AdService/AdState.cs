/*
 * Ad load state: loading or loaded.
 */
namespace DORLABEX.Advertisement
{
	public enum AdState
	{
		Loading,
		Loaded,
	}
}
