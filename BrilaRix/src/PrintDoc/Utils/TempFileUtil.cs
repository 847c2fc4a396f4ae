using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace BrilaRix.PrintDoc.Utils
{
	/// <summary>
	/// Provides operations with temporary files. The main tasks are to keep track of existed
	/// temp files and clean them up when needed.
	/// </summary>
	public class TempFileUtil
	{
		/// <summary>
		/// Returns full path of TempDir
		/// </summary>
		public string TempDir { get; private set; }

		protected Random Random;
		private static readonly IDictionary<string, object> _watchingFiles = new ConcurrentDictionary<string, object>();

		/// <summary>
		/// Watching temp files state. True only in Print or JpegNoVector rendering mode when
		/// temp files need to be collected.
		/// </summary>
		private static volatile int _watchTempFiles = 0;
		/// <summary>
		/// Nesting counter: greater than zero while at least one watch is open.
		/// </summary>
		protected int WatchTempFiles
		{
			get => _watchTempFiles;
			set => _watchTempFiles = value;
		}

		/// <summary>
		/// Watching temp files dictionary.
		/// </summary>
		protected IDictionary<string, object> WatchingFiles => _watchingFiles;

		/// <summary>
		/// Returns TempFileUtil singleton
		/// </summary>
		/// <returns>TempFileUtil singleton</returns>
		public static TempFileUtil GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// default constructor
		/// </summary>
		protected TempFileUtil()
		{
			Init();
		}

		/// <summary>
		/// Initializes TempFileUtil
		/// </summary>
		protected void Init()
		{
			var tempPath = Path.GetTempPath();

			// The trailing separator is removed so the path joins below with a single backslash.
			if (tempPath.EndsWith(@"\"))
			{
				tempPath = tempPath.Substring(0, tempPath.Length - 1);
			}

			// A yyyyMMdd folder fixed when the instance is created, so it keeps the start-up day
			// after midnight.
			TempDir = $@"{tempPath}\BrilaRixPlus\{GetTempDirByDate(DateTime.Today)}";
			// The cast keeps only the low 32 bits of the tick count as the seed.
			Random = new Random((int) DateTime.Now.Ticks);
			Directory.CreateDirectory(TempDir);
		}

		/// <summary>
		/// Returns temp dir string by given date. When wathcing temp files, we need
		/// to access them using different threads in diffent days.
		/// </summary>
		/// <param name="dateTime">DateTime object</param>
		/// <returns>temp dir string</returns>
		protected string GetTempDirByDate(DateTime dateTime)
		{
			return $"{dateTime.Year:D4}{dateTime.Month:D2}{dateTime.Day:D2}";
		}

		/// <summary>
		/// Creates temporary file full name with specified prefix/suffix
		/// </summary>
		/// <param name="prefix">prefix</param>
		/// <param name="suffix">suffix</param>
		/// <returns>temporary file full name</returns>
		public string CreateTempFile(string prefix, string suffix)
		{
			// Three random values 0..254 in hex, e.g. prefix "img" gives names like "img0A3FC1".
			string fileName;
			lock (Random)
			{
				fileName = string.Format(@"{0}\{1}{2:X2}{3:X2}{4:X2}{5}", TempDir, prefix, Random.Next(255),
				                         Random.Next(255), Random.Next(255), suffix);
			}

			// Files are collected only while a watch is open; otherwise this class never deletes
			// them.
			if (WatchTempFiles > 0)
			{
				WatchingFiles[fileName] = fileName;
			}
			return fileName;
		}

		/// <summary>
		/// Starts collecting temp files created. Thread safe.
		/// </summary>
		public void StartWatchTempFiles()
		{
			// Locks on this instance to serialize with the counter update in CleanupWatchingFiles.
			lock (this)
			{
				WatchTempFiles++;
			}
		}

		/// <summary>
		/// Cleans up all temp files created since the recent "StartWatchTempFiles" call.
		/// </summary>
		public void CleanupWatchingFiles()
		{
			IList<string> filesToDelete = null;
			lock (this)
			{
				// Calls must pair with StartWatchTempFiles. Nested watches share one file set,
				// which is deleted only when the outermost watch ends.
				int counter = WatchTempFiles;
				if (counter <= 0)
				{
					throw new InvalidOperationException("StartWatchTempFiles should be called first");
				}

				WatchTempFiles = counter - 1;
				if (counter - 1 == 0)
				{
					// Snapshot and clear inside the lock, so files added afterwards belong to the
					// next watch round.
					filesToDelete = new List<string>(WatchingFiles.Keys);
					WatchingFiles.Clear();
					if (filesToDelete?.Count > 0)
					{
						Trace.WriteLine("CleanupWatchingFiles: added cleanup to queue");
						// Deletion runs on a pool thread so the caller does not wait for the delay
						// in CleanupFiles.
						ThreadPool.QueueUserWorkItem(state => { CleanupFiles(filesToDelete); });
					}
				}
			}
		}

		/// <summary>
		/// Deletes the given files; files that could not be deleted are retried in a new work item.
		/// </summary>
		protected void CleanupFiles(IList<string> filesToDelete)
		{
			GC.Collect();
			int cleanedFiles = 0;
			// Add a delay due in DP we have trouble deleting large number of temporary files
			// This delay mitigates "temporary file in use" issue
			Thread.Sleep(1000);
			// Returning true drops a path from the list. Missing files count as done; locked files
			// and failed deletes stay in the list for another try.
			filesToDelete.RemoveAll(x => {
				try
				{
					if (File.Exists(x))
						if (!this.IsFileLocked(x))
						{
							File.Delete(x);
							cleanedFiles++;
						}
						else
							return false;
				}
				catch (Exception)
				{
					return false;
				}
				return true;
			});

			// Remaining files are tried again in a new work item, each time after another
			// one-second delay, until the list is empty.
			if (filesToDelete.Count > 0)
			{
				int workerThreads;
				int completionPortThreads;
				ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);
				ThreadPool.QueueUserWorkItem(state => { CleanupFiles(filesToDelete); });
			}
		}

		protected virtual bool IsFileLocked(string file)
		{
			FileStream stream = null;

			try
			{
				// FileShare.None fails while any other handle is open, which is reported as
				// locked.
				stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None);
			}
			catch (IOException)
			{
				//the file is unavailable because it is:
				//still being written to
				//or being processed by another thread
				//or does not exist (has already been processed)
				return true;
			}
			finally
			{
				stream?.Close();
			}

			//file is not locked
			return false;
		}

		public void RegisterTempFile(string tempFile)
		{
			// Registered even when no watch is open, so it is deleted by the next cleanup that
			// ends a watch.
			WatchingFiles[tempFile] = tempFile;
		}

		protected static TempFileUtil Instance = new TempFileUtil();
	}
}
