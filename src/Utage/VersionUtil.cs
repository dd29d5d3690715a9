/*
 * Holds the library version as a const string, which is copied into referencing code at compile
 * time.
 */
namespace Utage
{
	public class VersionUtil
	{
		public const string Version = "3.2.1";
	}
}
