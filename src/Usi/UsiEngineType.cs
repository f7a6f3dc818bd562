/*
 * Three engine kinds; Null is zero, so it is the default value.
 */
namespace WhaleWatcher.Usi
{
	public enum UsiEngineType
	{
		Null,
		Player,
		Computer
	}
}
