/*
 * Chooses how Start opens the file: append, truncate, or back up first.
 */
namespace MelvaTo
{
	public enum etLogWriteStyle
	{
		AppendToFile           = 0,
		OverwritePreviousFile  = 1,
		BackupOldStartNewFile  = 2,
	}
}
