/*
 * Tags messages with a category from enum type T and a class name, then forwards them to one
 * shared ILogFile per closed T. Each level method has an overload with an explicit category and
 * one that uses the default category. Every level method passes through Write, which keeps a
 * message only when its category is in the static selected list or its level is ERROR or more
 * severe. LogException instead writes straight to the file at EMERGENCY. Initialize and Terminate
 * start and stop the shared file.
 */
using System;
using System.Collections.Generic;

namespace MelvaTo
{
	public class Logger<T>
	{
		static Logger()
		{
			// Enum.GetValues throws when T is not an enum type.
			m_AvailableCategories = new List<T>( (IEnumerable<T>)Enum.GetValues( typeof( T )));
			// Starts empty, so only ERROR and more severe pass until categories are selected.
			m_SelectedCategories = new List<T>();
		}

		public Logger() : this( default( T ) )
		{
		}
								
		public Logger( T eDefaultCategory )
		{
			m_eDefaultCategory = eDefaultCategory;
			// Takes the runtime type, so a subclass reports its own name.
			m_sClassName = GetType().FullName;
		}


		public T DefaultCategory
		{
			get { return m_eDefaultCategory; }
		}
		
		//=========================

		public void LogDebugH( T eLogCategory, string format, params object[] values )
		{
			Write( LEVEL.DEBUGH, eLogCategory, format, values );
		}

		public void LogDebug( T eLogCategory, string format, params object[] values )
		{
			Write( LEVEL.DEBUG, eLogCategory, format, values );
		}



		public void LogNotice( T eLogCategory, string format, params object[] values )
		{
			Write( LEVEL.NOTICE, eLogCategory, format, values );
		}
				
		public void LogWarn( T eLogCategory, string format, params object[] values )
		{
			Write( LEVEL.WARNING, eLogCategory, format, values );
		}
		
		public void LogError( T eLogCategory, string format, params object[] values )
		{
			Write( LEVEL.ERROR, eLogCategory, format, values );
		}
		
		public void LogCritical( T eLogCategory, string format, params object[] values )
		{
			Write( LEVEL.CRITICAL, eLogCategory, format, values );
		}

		public void LogAlert( T eLogCategory, string format, params object[] values )
		{
			Write( LEVEL.ALERT, eLogCategory, format, values );
		}
		
		public void LogEmergency( T eLogCategory, string format, params object[] values )
		{
			Write( LEVEL.EMERGENCY, eLogCategory, format, values );
		}

		public void LogException( T eLogCategory, System.Exception e )
		{
			// Always logged at EMERGENCY with no category check; an exception that was never
			// thrown has a null TargetSite and StackTrace, and throws here.
			string exMsg = string.Format( "{0} Exception:{1} Stack Trace {2}", e.TargetSite.Name.Trim(), e.Message.Trim(), e.StackTrace.Trim() );
			Logger<T>.LogFileInstance.Write( LEVEL.EMERGENCY, eLogCategory.ToString(), m_sClassName, exMsg );
		}

		//=========================

		public void LogDebugH( string format, params object[] values )
		{
			LogDebugH( m_eDefaultCategory, format, values );
		}
		
		public void LogDebug( string format, params object[] values )
		{
			LogDebug( m_eDefaultCategory, format, values );
		}
		

		public void LogNotice( string format, params object[] values )
		{
			LogNotice( m_eDefaultCategory, format, values );
		}
				
		public void LogWarn( string format, params object[] values )
		{
			LogWarn( m_eDefaultCategory, format, values );
		}
		
		public void LogError( string format, params object[] values )
		{
			LogError( m_eDefaultCategory, format, values );
		}
		
		public void LogCritical( string format, params object[] values )
		{
			LogCritical( m_eDefaultCategory, format, values );
		}

		public void LogAlert( string format, params object[] values )
		{
			LogAlert( m_eDefaultCategory, format, values );
		}
		
		public void LogEmergency( string format, params object[] values )
		{
			LogEmergency( m_eDefaultCategory, format, values );
		}

		public void LogException( System.Exception e )
		{
			LogException( m_eDefaultCategory, e );
		}
		
		//=========================

		private bool IsSelectedCategory( T eLogCategory )
		{
			return SelectedLogCategories.Contains( eLogCategory );
		}
		
		private void Write( LEVEL eLevel, T eLogCategory, string format, params object[] values )
		{
			// e.g. with the category unselected, LogWarn is dropped and LogError is kept.
			if ( IsSelectedCategory( eLogCategory ) || (eLevel <= LEVEL.ERROR ))
			{
				string sMessage = format;
				// Without arguments the format is used verbatim, so braces in the message need no
				// escaping.
				if ( values.Length > 0 )
				{
					sMessage = string.Format( format, values );
				}
				LogFileInstance.Write( eLevel, eLogCategory.ToString(), m_sClassName, sMessage );
			}
		}
		
		//=========================

		public static List<T> AvailableLogCategories
		{
			get { lock ( syncLock ) { return m_AvailableCategories; } }
		}

		public static List<T> SelectedLogCategories
		{
			// The live list is returned, so callers can change the selection by mutating it.
			get { lock ( syncLock ) { return m_SelectedCategories; } }
			set
			{
				lock ( syncLock )
				{
					// Null is replaced with an empty list so IsSelectedCategory never sees null.
					if ( value == null )
					{
						m_SelectedCategories = new List<T>();
					}
					else
					{
						m_SelectedCategories = value;
					}
				}
			}
		}
		
		/// <summary>
		/// Static fields exist per closed generic type, so Logger&lt;A&gt; and Logger&lt;B&gt; each
		/// get their own LogFile.
		/// </summary>
		public static readonly ILogFile LogFileInstance = new LogFile();

		public static bool Initialize()
		{
			return LogFileInstance.Start();
		}

		public static bool Terminate()
		{
			return LogFileInstance.Stop();
		}
		
		//=========================

		internal static readonly object syncLock = new object();
		
		private static List<T> m_AvailableCategories;
		private static List<T> m_SelectedCategories;

		private T	   	m_eDefaultCategory = default(T);
		private string  m_sClassName = string.Empty;
	}
}
