/*
 * Carries a FilePublication as the payload of an event.
 */
using System;

namespace dorlanix.Info
{
	public class FilePublishedEventArgs:EventArgs
	{
		public FilePublication FilePublication { get; set; }
	}
}
