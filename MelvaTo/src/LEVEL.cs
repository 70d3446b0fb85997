// We define our own log levels, based upon syslog levels, with an additional DEBUGH level after DEBUG.

namespace MelvaTo
{
	public enum LEVEL
	{
		/// <summary>
		/// A lower value is more severe.
		/// </summary>
		EMERGENCY = 0,
		ALERT     = 1,
		CRITICAL  = 2,
		ERROR     = 3,
		WARNING   = 4,
		NOTICE    = 5,
		DEBUG     = 6,
		DEBUGH    = 7
	}
}
