/*
 * The program's log. Every entry is appended to a file (lanleLor.log under the user's local
 * application data folder) and kept in memory, newest last, for the log view; MaxCapacity bounds
 * the number of entries kept in memory. One shared instance, reached through GetLogger().
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace lanleLor.Base.Logger
{
	public class Logger
	{
		#region Fields

		private const int DefaultMaxCapacity = 1000;

		private static readonly Logger Instance = new Logger(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "lanleLor", "lanleLor.log"));

		private readonly object _lock = new object();
		private readonly List<string> _entries = new List<string>();
		private readonly string _logFilePath;
		private int _maxCapacity = DefaultMaxCapacity;

		#endregion

		public Logger(string logFilePath)
		{
			_logFilePath = logFilePath;
		}

		#region Properties

		public string LogFilePath => _logFilePath;

		/// <summary>
		/// Number of entries kept in memory; the oldest are dropped first. Values below 1 keep the default.
		/// </summary>
		public int MaxCapacity
		{
			get { return _maxCapacity; }
			set
			{
				lock (_lock)
				{
					_maxCapacity = value > 0 ? value : DefaultMaxCapacity;
					TrimEntries();
				}
			}
		}

		public IList<string> Entries
		{
			get
			{
				lock (_lock)
				{
					return _entries.ToArray();
				}
			}
		}

		#endregion

		public event EventHandler<string> EntryLogged;

		#region Static

		public static Logger GetLogger()
		{
			return Instance;
		}

		/// <summary>
		/// Size of the shared log file in bytes, 0 while nothing has been written.
		/// </summary>
		public static long GetLogSize()
		{
			var file = new FileInfo(Instance._logFilePath);
			return file.Exists ? file.Length : 0;
		}

		#endregion

		#region Logging

		public void LogInfo(string format, params object[] args)
		{
			Write("INFO", null, format, args);
		}

		public void LogWarning(string format, params object[] args)
		{
			Write("WARNING", null, format, args);
		}

		public void LogError(string format, params object[] args)
		{
			Write("ERROR", null, format, args);
		}

		public void LogError(Exception exception, string format, params object[] args)
		{
			Write("ERROR", exception, format, args);
		}

		public void LogDebug(Exception exception, string format, params object[] args)
		{
			Write("DEBUG", exception, format, args);
		}

		private void Write(string level, Exception exception, string format, object[] args)
		{
			var message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format ?? string.Empty, args);
			var entry = $"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)} {level} {message}";
			if (exception != null)
			{
				entry += Environment.NewLine + exception;
			}

			lock (_lock)
			{
				_entries.Add(entry);
				TrimEntries();
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(_logFilePath));
					File.AppendAllText(_logFilePath, entry + Environment.NewLine);
				}
				catch (IOException)
				{
					// The entry stays in memory when the file cannot be written.
				}
				catch (UnauthorizedAccessException)
				{
				}
			}

			EntryLogged?.Invoke(this, entry);
		}

		private void TrimEntries()
		{
			if (_entries.Count > _maxCapacity)
			{
				_entries.RemoveRange(0, _entries.Count - _maxCapacity);
			}
		}

		#endregion
	}
}
