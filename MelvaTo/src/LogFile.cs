/*
 * Writes timestamped, level-filtered entries to one text file whose name is built from FilePath,
 * FilePrefix and FileSuffix, and manages that file's lifetime. Start opens the file according to
 * WriteStyle and can write a header. Write formats each entry, and after every write
 * ValidateFileSize either rolls numbered copies or reopens the file once it passes FileSizeLimit.
 * Every method that touches the shared writeLog stream takes syncLock. Changing the path, prefix
 * or suffix while the file is open closes it, moves it to the new name and reopens it, and a
 * failed Start leaves a note in a sibling ".fatal" file.
 */
using System;
using System.Reflection;		// Used to get calling method info - in Write() -> GetCallingMethodInfo()
using System.Diagnostics;		// Used to get calling method info - in Write() -> StackTrace()
using System.IO;
using System.Threading;

namespace MelvaTo
{
	/// <summary>
	/// Contract for a log file: naming and size settings, what each entry includes, the Start/Stop
	/// lifecycle, and the maintenance operations.
	/// </summary>
	public interface ILogFile
	{
		string FilePath						{ get; set; }
		string FilePrefix					{ get; set; }
		string FileSuffix					{ get; set; }
		string BackupPath					{ get; set; }
		string BackupNameSuffix				{ get; set; }
		long   FileSizeLimit				{ get; set; } //Kbytes
		bool   UseLogRolling				{ get; set; }
		int    LogRollMaximumFiles			{ get; set; }
		etLogWriteStyle WriteStyle			{ get; set; }
		string ComponentTitle				{ get; set; }
		string UserName						{ get; set; }
		bool   IsHeaderLogged				{ get; set; }
		bool   IsSequenceNumberLogged		{ get; set; }
		bool   IsThreadIdLogged				{ get; set; }
		bool   IsCallingMethodNameLogged	{ get; set; }
		LEVEL  LogLevel						{ get; set; }
	
		string CurrentFileName				{ get; set; }
		/// <summary>
		/// Reads the file's length on disk each time and returns -1 when the file does not exist.
		/// </summary>
		long CurrentFileSize				{ get; }

		bool Start();
		bool Stop();
		bool Write( LEVEL logLevel, string sLogCategory, string sCallingClass, string sMsg);
	
		bool DeleteAllLogs( bool bDeleteBackups );
		bool ClearLogFile();
		bool BackupLogFile();
		bool MarkLogFile();
	}

	public class LogFile : ILogFile
	{
		//**********************************************************
		// Constructors
		//**********************************************************
		public LogFile()
		{
		}

		//**********************************************************
		// Public member functions
		//**********************************************************

		public bool Start()
		{
			// Start opens only when no writer exists and all three name parts are non-null;
			// otherwise it falls through to the failure note below.
			bool bSuccess = false;

			try
			{
				if ( IsOkToStart() )
				{
					// The switch has no default, so a WriteStyle value outside the enum leaves
					// bSuccess false.
					switch ( WriteStyle )
					{
						case etLogWriteStyle.AppendToFile:
							bSuccess = StartAppendToFile();
							break;
						case etLogWriteStyle.BackupOldStartNewFile:
							bSuccess = StartBackupOldStartNewFile();
							break;
						case etLogWriteStyle.OverwritePreviousFile:
							bSuccess = StartOverwritePreviousFile();
							break;
					}
					if ( bSuccess )
					{
						if ( IsHeaderLogged )
						{
							lock ( syncLock )
							{
								AddHeader( writeLog );
							}
						}
						// Resetting here makes the first entry of each opened file carry sequence
						// 000001.
						sequenceNum = 0;
					}
				}

				// The note overwrites any earlier one, e.g. FilePath "C:\logs" and prefix "Net"
				// give "C:\logs\Net.fatal".
				if ( !bSuccess )
				{
					using ( StreamWriter sw = new StreamWriter( CurrentFatalFileName ))
					{
						string sEntry = String.Format( "[{0}] {1}", GetTimeStamp(), "Fatal Error Attempting to Open Log File: " + CurrentFileName );
						sw.WriteLine( sEntry );
					}
				}
			}
			catch ( Exception )
			{
			}

			// Any exception, including one from writing the fatal note, is swallowed, so callers
			// see only the bool.
			return bSuccess;
		}

		public bool Stop()
		{
			return Close();
		}

		public bool Write( LEVEL logLevel, string sLogCategory, string sCallingClass, string sMsg )
		{
			bool bSuccess = false;
			string sCallingMethodName;
			string sThreadId;
			string sEntry;

			// Filtering, formatting, writing and the size check run under one lock so entries,
			// sequence numbers and rolls from different threads don't interleave.
			lock ( syncLock )
			{
				// Lower LEVEL values are more severe, so an entry is kept when its value is at or
				// below the threshold; with WARNING (4), ERROR (3) passes and NOTICE (5) is
				// dropped.
				if ( m_LogLevel >= logLevel )
				{
					// Without the stack lookup, the class name passed in by the caller fills the
					// method slot.
					sCallingMethodName = sCallingClass;

					if ( IsCallingMethodNameLogged )
					{
						// Gets stack frame for method three methods above this method
						// this will be the calling method in createLogEntry.
						StackTrace oTrace = new StackTrace( 3 );
						// Which frame is reported depends on how many methods sit between the real
						// caller and this one, so adding or removing a wrapper changes the name
						// that is logged.
						MethodBase oMethod = oTrace.GetFrame( 0 ).GetMethod();
						// Gives "Namespace.Type:Method".
						sCallingMethodName = string.Format( "{0}:{1}", oMethod.DeclaringType.ToString(), oMethod.Name );
					}
					sThreadId = string.Empty;
					if ( IsThreadIdLogged )
					{
						sThreadId = string.Format( " [{0}]", GetThreadID() );
					}
					// Example with sequence and thread id on: "000012-[<timestamp>] ERROR Net [5]
					// - MyNs.MyClass:Run:disk full".
					sEntry = string.Format( "{0}[{1}] {2} {3}{4} - {5}:{6}", GetSequenceString(), GetTimeStamp(), logLevel.ToString(), sLogCategory, sThreadId, sCallingMethodName, sMsg );

					// When the file is closed the entry is dropped and Write returns false.
					if ( writeLog != null )
					{
						try
						{
							// A failed write is swallowed, and the entry still counts as written.
							writeLog.WriteLine( sEntry );
						}
						catch ( Exception )
						{
						}
						// This may close and reopen writeLog; it is called inside the held lock,
						// which is reentrant for the same thread.
						ValidateFileSize();
						bSuccess = true;
					}
				}
			}
			return bSuccess;
		}
		
		//================

		public bool DeleteAllLogs( bool bDeleteBackups )
		{
			bool bDeleteSuccessful = false;

			lock ( syncLock )
			{
				// ClearLogFile deletes the current file and reopens it if it was open, so logging
				// continues into a fresh file.
				ClearLogFile();

				if ( bDeleteBackups )
				{
					if ( UseLogRolling )
					{
						// Rolled files use indices 1..LogRollMaximumFiles in BackupPath and are
						// removed only when rolling is on.
						for ( int index = 1; index <= this.LogRollMaximumFiles; index++ )
						{
							string oldFileName = GenerateRolloverName( index );

							if ( File.Exists( oldFileName ) )
							{
								File.Delete( oldFileName );
							}
						}
					}
			
					// The single backup file is removed whether or not rolling is on.
					if ( File.Exists( CurrentBackupFileName ) )
					{
						File.Delete( CurrentBackupFileName );
					}
				}
				// File.Delete exceptions are not caught here and propagate to the caller.
				bDeleteSuccessful = true;
			}
			return bDeleteSuccessful;
		}

		public bool ClearLogFile()
		{
			bool bSuccess = false;
			bool bReOpenFileWhenCompleted;

			lock ( syncLock )
			{
				try
				{
					// The open state is kept so the file can be reopened with the same WriteStyle
					// after deletion.
					bReOpenFileWhenCompleted = IsLogFileOpen();

					if ( bReOpenFileWhenCompleted )
					{
						Stop();
					}

					if ( File.Exists( CurrentFileName ))
					{
						File.Delete( CurrentFileName );
						// True only when a file existed and was deleted; a missing file gives
						// false even though the log is still reopened.
						bSuccess = true;
					}

					if ( bReOpenFileWhenCompleted )
					{
						Start();
					}
				}
				catch ( Exception )
				{
				}
			}
			return bSuccess;
		}

		public bool BackupLogFile()
		{
			// Backup moves nothing while a writer is open, so the writer is closed first; the new
			// file is always truncated, and no header is written.
			Close();
			return StartBackupOldStartNewFile();
		}
		
		public bool MarkLogFile()
		{
			bool bSuccess = false;

			lock ( syncLock )
			{
				// Separator lines are written only while the file is open.
				if ( IsLogFileOpen() == true )
				{
					writeLog.WriteLine( "******************************************************************************************************************" );
					writeLog.WriteLine( "******************************************************************************************************************" );
					bSuccess = true;
				}
			}
			return bSuccess;
		}

		//**********************************************************
		// Properties
		//**********************************************************

		//===================

		// Note, these properities should be called FileDir and FileName.

		public string FilePath		// "C:\temp\"  Defaults to application directory.
		{ 
			get
			{ 
				return m_sFilePath; 
			}
			set
			{
				string oldName;
				// Names are built as "{0}\\{1}", so "C:\temp\" becomes "C:\temp" and yields
				// "C:\temp\Net.txt"; a null value throws here.
				value = value.TrimEnd( new char[] { '\\' } );
				if ( m_sFilePath != value )
				{
					// The old name must be read before the field changes because CurrentFileName
					// is computed from the fields.
					oldName = CurrentFileName;
					m_sFilePath = value;
					RenameAndRestart( oldName );
				}
			}
		}

		private string m_sFilePath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd( new char[] { '\\' } );	// Default to application directory.

		//===================

		public string FilePrefix	// "Net" in the above example
		{
			get
			{
				return m_sFilePrefix;
			}
			set
			{
				string oldName;
				if ( m_sFilePrefix != value )
				{
					oldName = CurrentFileName;
					m_sFilePrefix = value;
					RenameAndRestart( oldName );
				}
			}
		}
		
		/// <summary>
		/// IsOkToStart refuses to open while this is null.
		/// </summary>
		string m_sFilePrefix;	// No default, MUST be set by user.

		//===================

		public string FileSuffix	// "txt" in the above example
		{
			get { return m_sFileSuffix; }
			set
			{
				string oldName;
				if ( m_sFileSuffix != value )
				{
					oldName = CurrentFileName;
					m_sFileSuffix = value;
					RenameAndRestart( oldName );
				}
			}
		}
		private string m_sFileSuffix = sDEFAULT_FILE_SUFFIX;

		//===================
		
		public string BackupPath { get { return (( m_sBackupPath != null && m_sBackupPath.Length > 0 ) ? m_sBackupPath : FilePath ); } set { m_sBackupPath = value; } }
		/// <summary>
		/// When this is empty, BackupPath falls back to FilePath.
		/// </summary>
		private string m_sBackupPath = "";	// Default to current directory.
		
		//===================

		public string BackupNameSuffix  { get { return m_sBackupNameSuffix; } set { m_sBackupNameSuffix = value; } }
		/// <summary>
		/// Placed between prefix and suffix in CurrentBackupFileName, e.g. "_old" gives
		/// "Net_old.txt".
		/// </summary>
		private string m_sBackupNameSuffix = "";	// Default to no suffix.

		//===================
		
		public long FileSizeLimit	{ get { return m_lFileSizeLimit; } set { m_lFileSizeLimit = value; } }
		/// <summary>
		/// Compared as FileSizeLimit * 1024 bytes, e.g. 500 triggers at 512000 bytes; zero or below
		/// disables the check.
		/// </summary>
		private long m_lFileSizeLimit = -1;	// in Kbytes.  Default to no file size limit

		//===================

		public bool UseLogRolling 	{ get { return m_bUseLogRolling; } set { m_bUseLogRolling = value; } }
		private bool m_bUseLogRolling = false;

		//===================

		public int LogRollMaximumFiles 	{ get { return m_nLogRollMax; } set { m_nLogRollMax = value; } }
		/// <summary>
		/// Highest rolled index; the file at this index is deleted on each roll.
		/// </summary>
		private int  m_nLogRollMax = 9;	// Default to at most 9 files

		//===================

		public etLogWriteStyle WriteStyle 	{ get { return m_eWriteStyle; } set { m_eWriteStyle = value; } }
		private etLogWriteStyle m_eWriteStyle = etLogWriteStyle.AppendToFile;

		//===================

		public string ComponentTitle { get { return m_sComponentName; } set { m_sComponentName = value; } }
		private string m_sComponentName = "Unknown";

		//===================

		public string UserName 		{ get { return m_sUserName; } set { m_sUserName = value; } }
		private string m_sUserName = "Unknown";

		//===================
		
		public bool IsHeaderLogged	{ get { return m_bIsHeaderLogged; } set { m_bIsHeaderLogged = value; } }
		private bool m_bIsHeaderLogged = false;

		//===================
		
		public bool IsSequenceNumberLogged { get { return m_bIsSequenceNumberLogged; } set { m_bIsSequenceNumberLogged = value; } }
		private bool m_bIsSequenceNumberLogged = false;
		
		//===================

		public bool IsThreadIdLogged 	{ get { return m_bIsThreadIdLogged; } set { m_bIsThreadIdLogged = value; } }
		private bool m_bIsThreadIdLogged = false;

		//===================

		public bool IsCallingMethodNameLogged 		{ get { return m_bIsCallingMethodNameLogged; } set { m_bIsCallingMethodNameLogged = value; } }
		/// <summary>
		/// On by default, so every kept entry walks the stack unless this is turned off.
		/// </summary>
		private bool m_bIsCallingMethodNameLogged = true;
		
		//===================

		public LEVEL LogLevel
		{
			get { lock ( syncLock ) return m_LogLevel; }
			set { lock ( syncLock ) m_LogLevel = value; }
		}
		/// <summary>
		/// DEBUGH has the highest value, so the default keeps every level.
		/// </summary>
		private LEVEL m_LogLevel = LEVEL.DEBUGH;

		//===================

		public string CurrentFileName
		{
			// Recomputed on every read, e.g. "C:\logs", "Net", "txt" give "C:\logs\Net.txt".
			get { return string.Format( "{0}\\{1}.{2}", FilePath, FilePrefix, FileSuffix ); }
			set
			{
				string sFile = Path.GetFileNameWithoutExtension( value );
				string sPath = Path.GetDirectoryName( value );
				// Substring(1) drops the dot, and it throws when the value has no extension.
				string sExt  = Path.GetExtension( value ).Substring( 1 );

				// Each of the three assignments below can trigger its own rename and restart.
				if ( sFile.Length > 0 && sPath.Length  > 0 && sExt.Length  > 0 )
				{
					FilePath	= sPath;
					FilePrefix	= sFile;
					FileSuffix	= sExt;
				}
			}
		}

		internal string CurrentBackupFileName
		{
			get { return string.Format( "{0}\\{1}{2}.{3}", BackupPath, FilePrefix, BackupNameSuffix, FileSuffix ); }
		}
		
		internal string CurrentFatalFileName
		{
			get { return string.Format( "{0}\\{1}.{2}", FilePath, FilePrefix, sFATAL_FILE_SUFFIX ); }
		}

		public long CurrentFileSize
		{
			get
			{
				FileInfo fileInfo = new FileInfo( CurrentFileName );
				
				if ( fileInfo.Exists == true )
				{
					return fileInfo.Length;
				}
				
				// Returning -1 separates a missing file from an empty one (0).
				return -1;
			}
		}

		//**********************************************************
		// Private member functions
		//**********************************************************

		//===================

		private bool IsLogFileOpen()
		{
			bool bIsFileOpen = false;
			
			lock ( syncLock )
			{
				// A writer whose underlying stream was closed counts as closed.
				bIsFileOpen = ( writeLog != null && writeLog.BaseStream.CanWrite == true );
			}
			
			return bIsFileOpen;
		}
		
		private bool StartOverwritePreviousFile()
		{
			return Open( CurrentFileName, false );
		}

		private bool StartBackupOldStartNewFile()
		{
			// Backup is called before Open because it moves the file only while no writer is open.
			Backup();		// Don't worry about return value here.
			return Open( CurrentFileName, false );
		}
				
		private bool StartAppendToFile()
		{
			return Open( CurrentFileName, true );
		}

		//===================

		private bool Open( string logFileName, bool bAppend )
		{
			bool bSuccess = false;

			lock ( syncLock )
			{
				if ( !IsLogFileOpen() )
				{
					try
					{
						// ValidateDirectoryPath creates a missing directory; if it fails, the
						// fallback opens the bare file name relative to the process's current
						// directory.
						if ( ValidateDirectoryPath( logFileName ) )
						{
							writeLog = new StreamWriter( logFileName, bAppend );
						}
						else
						{
							// ValidateDirectoryPath() can fail due to an unauthorized access exception if the log file exists but is read-only.
							writeLog = new StreamWriter( Path.GetFileName( logFileName ), bAppend );
						}
						// Each line must reach disk at once because ValidateFileSize measures the
						// file on disk.
						writeLog.AutoFlush = true;
						bSuccess = true;
					}
					catch ( Exception )
					{
					}
				}
			}
			return bSuccess;
		}

		private bool Close()
		{
			lock ( syncLock )
			{
				if ( writeLog == null )
				{
					return true;
				}

				try
				{
					// On an exception writeLog stays set and false is returned.
					writeLog.Close();
					writeLog.Dispose();
				}
				catch ( Exception )
				{
					return false;
				}
				// Other methods detect a closed file by this null.
				writeLog = null;
			}
			return true;
		}

		//===================

		private bool IsOkToStart()
		{
			bool bOkToStart = false;

			lock ( syncLock )
			{
				// Empty strings pass this check; only null name parts block opening.
				bOkToStart = ( writeLog == null && this.FilePath != null && this.FilePrefix != null && this.FileSuffix != null );
			}
			return bOkToStart;
		}

		private void AddHeader( StreamWriter writeLog )
		{
			lock ( syncLock )
			{
				writeLog.WriteLine( "\r\n***********************************************************\r\n" );
				writeLog.WriteLine( "\t" + ComponentTitle + "\r\n" );
				// Uses the operating-system account name from Environment, not the UserName
				// property.
				writeLog.WriteLine( "\tUser name: \t" + Environment.UserName );
				writeLog.WriteLine( "\tDate & Time: \t" + GetTimeStamp() );
				writeLog.WriteLine( "\r\n***********************************************************\r\n" );
			}
		}

		private bool ValidateDirectoryPath( string pathName )
		{
			try
			{
				// For a bare file name this yields an empty string, CreateDirectory throws, and
				// the method returns false, which sends Open to its fallback.
				string sDirName = Path.GetDirectoryName( pathName );
				if ( !Directory.Exists( sDirName ) )
				{
					Directory.CreateDirectory( sDirName );
				}
				return true;
			}
			catch ( Exception )
			{
			}
			return false;
		}

		//===================

		private void ValidateFileSize()
		{
			// Same path as CurrentFileName, built inline.
			FileInfo fileInfo = new FileInfo( this.FilePath + "\\" + this.FilePrefix + "." + this.FileSuffix );

			// e.g. a limit of 100 triggers once the length reaches 102400 bytes.
			if ( FileSizeLimit > 0 && fileInfo.Exists && ( fileInfo.Length >= ( FileSizeLimit * 1024 ) ) )
			{
				if ( this.UseLogRolling == true )
				{
					Roll();
				}
				else
				{
					// Without rolling, the file is reopened with the current WriteStyle, after an
					// appended file is backed up.
					Close();
					// Appending would reopen the oversized file, so it is moved to the backup name
					// first; Overwrite truncates on Start, and BackupOldStartNewFile backs up on
					// its own.
					if ( WriteStyle == etLogWriteStyle.AppendToFile )
					{
						Backup();
					}
					Start();
				}
			}
		}

		//===================
		
		private string GetSequenceString()
		{
			// Individual log entries can be numbered, and this method gets the nex sequence number
			if ( !IsSequenceNumberLogged )
			{
				return "";
			}

			// Incremented before formatting, so the first entry is 000001; after 999999 it wraps
			// to 0 and prints 000000.
			this.sequenceNum++;

			if ( this.sequenceNum > 999999 )
			{
				this.sequenceNum = 0;
			}

			return string.Format( "{0:000000}-", sequenceNum );
		}

		private string GetTimeStamp()
		{
			// Local time in sortable form followed by three-digit milliseconds.
			return string.Format( "{0:s}.{0:fff}", DateTime.Now );
		}
		
		private string GetThreadID()
		{
			// Gets the Thread Id if this data member is true (set to false by default).
			
			if ( this.IsThreadIdLogged == true )
			{
				return Thread.CurrentThread.ManagedThreadId.ToString();
			}
			return String.Empty;
		}

		//===================

		private bool Backup()
		{
			bool bSuccess = false;
			try
			{
				if ( File.Exists( CurrentFileName ) && !IsLogFileOpen() && Directory.Exists( FilePath ) )
				{
					// Any existing backup is deleted first because File.Move does not overwrite.
					if ( File.Exists( CurrentBackupFileName ) )
					{
						File.Delete( CurrentBackupFileName );
					}

					if ( ValidateDirectoryPath( CurrentBackupFileName ) )
					{
						File.Move( CurrentFileName, CurrentBackupFileName );
						bSuccess = true;
					}
				}
			}
			catch ( Exception )
			{
			}
			return bSuccess;
		}

		private void Roll()
		{
			lock ( syncLock )
			{
				if ( IsLogFileOpen() && this.CurrentFileName != String.Empty )
				{
					try
					{
						// The file must be closed before it can be moved.
						Close();

						if ( File.Exists( GenerateRolloverName( LogRollMaximumFiles ) ) )
						{
							File.Delete( GenerateRolloverName( LogRollMaximumFiles ) );
						}

						// Moves run from the highest index down so none overwrites, e.g. with max
						// 3: delete Net3, Net2→Net3, Net1→Net2, then current→Net1.
						for ( int index = LogRollMaximumFiles - 1; index > 0; index-- )
						{
							string oldName = GenerateRolloverName( index );

							if ( File.Exists( oldName ) )
							{
								string newName = GenerateRolloverName( index + 1 );
								File.Move( oldName, newName );
							}
						}

						if ( File.Exists( this.CurrentFileName ) )
						{
							string name = GenerateRolloverName( 1 );
							File.Move( this.CurrentFileName, name );
						}

						// Reopens according to WriteStyle; BackupOldStartNewFile finds no current
						// file here, so its Backup does nothing.
						Start();
					}
					catch ( Exception )
					{
						// Just start a new log file if an error occurs during the rolling process.
						Close(); 
						Start();
					}
				}
			}
		}

		
		internal string GenerateRolloverName( int nRollIndex )
		{
			// e.g. index 3 gives "<BackupPath>\Net3.txt".
			return String.Format( "{0}\\{1}{2}.{3}", BackupPath, FilePrefix, nRollIndex, FileSuffix );
		}
		
		//===================

		private bool RenameAndRestart( string sOldLogName )
		{
			bool bSuccess = false;

			// Acts only when the name actually changed and the file is open; while closed only the
			// fields change, and a failed move is swallowed.
			if ( sOldLogName != CurrentFileName )
			{
				lock ( syncLock )
				{
					if ( IsLogFileOpen() && ValidateDirectoryPath( CurrentFileName ) )
					{
						// Restart the log file with the new name.
						this.Stop();
						try
						{
							File.Move( sOldLogName, CurrentFileName );
						}
						catch ( Exception )
						{
						}
						this.Start();

						bSuccess = true;
					}
				}
			}
			
			return bSuccess;
		}

		internal void Flush()
		{
			lock ( syncLock )
			{
				if ( writeLog != null )
					writeLog.Flush();
			}
		}

		//**********************************************************
		// Private members data
		//**********************************************************

		private const string sDEFAULT_FILE_SUFFIX = "txt";
		private const string sFATAL_FILE_SUFFIX   = "fatal";

		/// <summary>
		/// Null means closed; other methods decide whether the file is open by checking it.
		/// </summary>
		internal StreamWriter writeLog = null;

		/// <summary>
		/// Every method that touches the writer takes this lock; Monitor is reentrant, so nested
		/// calls such as Write→ValidateFileSize→Roll→Start do not deadlock.
		/// </summary>
		internal readonly object syncLock = new object();
		
		private ulong sequenceNum = 0;
	}
}
