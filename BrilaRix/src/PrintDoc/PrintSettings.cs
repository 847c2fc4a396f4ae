/*
 * Keeps printer settings per document format and printer name, plus a default printer per format,
 * in one shared instance that is loaded from and saved to a settings store in binary form. Reads
 * work at any time, but changes to printer data need an open transaction. Commit saves the data
 * and rollback reloads it, and both then run the callbacks registered during the transaction. Data
 * access and transaction changes run under a lock on the instance.
 */
using System;
using System.IO;
using System.Linq;

using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using BrilaRix.CommonUtils;
using BrilaRix.Model;

namespace BrilaRix.PrintDoc
{
	[Serializable]
	public class PrintSettings
	{
		protected IDictionary<string, PrinterInfo> Data;
		protected IDictionary<string, string> DefaultPrinters;

		public PrintSettings()
		{
		}

		protected PrintSettings(IDictionary<string, PrinterInfo> data, IDictionary<string, string> defPrinters)
		{
			this.Data = data;
			this.DefaultPrinters = defPrinters;

			// Replaces the passed dictionaries with the stored ones, or with empty ones when
			// loading fails.
			this.Load(PrinterSettingsFile);
		}

		public static string PrinterSettingsFile = "printers_properties";
	    [NonSerialized]
	    protected Settings Settings = Settings.GetInstance();
        protected static string Delimeter = "--[#4%]--";


	    [NonSerialized]
	    protected volatile bool IsTransactionOpened;
	    [NonSerialized]
	    protected string TransactionIsAlreadyOpened;
	    [NonSerialized]
	    protected volatile bool RollbackOnly;
	    [NonSerialized]
	    protected BlockingCollection<Action> OnTransactionClosed;
        public static PrintSettings GetInstance()
		{
			return Instance;
		}

		public void RegisterOnTransactionClosed(Action action)
		{
			lock(this)
			{
				CheckTransaction();
				
				if(OnTransactionClosed == null)
				{
					OnTransactionClosed = new BlockingCollection<Action>();
				}
				OnTransactionClosed.Add(action);
			}
		}

		public void BeginTransaction()
		{
			lock(this)
			{
				if(IsTransactionOpened)
				{
					throw new InvalidOperationException("Transaction is already opened");
				}
				IsTransactionOpened = true;
				TransactionIsAlreadyOpened = Environment.StackTrace;
			}
		}

		public void CommitTransaction()
		{
			lock(this)
			{
				if(!IsTransactionOpened)
				{
					throw new InvalidOperationException("Transaction is not opened");
				}

                TransactionIsAlreadyOpened = null;

				// RollbackTransaction runs while IsTransactionOpened is still true, so it doesn't
				// throw; it reloads the stored data instead of saving it. The lock is re-entrant,
				// so taking it again here is allowed.
				if (RollbackOnly)
                {
                    RollbackTransaction();
                    return;
                }

				IsTransactionOpened = false;

                // Callbacks run after the save, still under the lock and with the transaction
                // closed, so a callback cannot register new callbacks.
                Save(PrinterSettingsFile);

                PostProcessTransaction();
			}
		}

        public void SetRollbackOnly()
        {
            lock (this)
            {
                // The flag is cleared only by RollbackTransaction, so it also applies to a
                // transaction begun later.
                RollbackOnly = true;
            }
        }

		public void RollbackTransaction()
		{
			lock(this)
			{
                RollbackOnly = false;
				if(!IsTransactionOpened)
				{
					throw new InvalidOperationException("Transaction is not opened");
				}
				IsTransactionOpened = false;

				Load(PrinterSettingsFile);

                PostProcessTransaction();
			}
		}

		public string GetDefaultPrinter(string format)
		{
			// A null key would make TryGetValue throw, so a null format returns null early.
			if(format == null)
			{
				return null;
			}

			lock(this)
			{
				string printerName;
                return DefaultPrinters.TryGetValue(format, out printerName) ? printerName : null;
			}
		}

		public void SetDefaultPrinter(string format, string printerName)
		{
			lock(this)
			{
				CheckTransaction();
				DefaultPrinters[format] = printerName;
			}
		}

		protected void CheckTransaction()
		{
			if(!IsTransactionOpened)
			{
				throw new InvalidOperationException("Transaction is not opened");
			}
		}

		public PrinterInfo GetPrinterInfo(Document doc, string printerName)
		{
			lock(this)
			{
				string key = GetKey(doc, printerName);

				PrinterInfo result = null;
				if(Data.TryGetValue(key, out result))
				{
					return result;
				}
				return null;
			}
		}

		public void RemovePrinterInfo(string printerName)
		{
			lock(this)
			{
				CheckTransaction();

				string suffix = Delimeter + printerName;

				// Removes the printer's entries for all formats. The keys are copied to a list
				// first so that removal doesn't alter the sequence being enumerated.
				foreach (var key in Data.Where(entry => entry.Key.EndsWith(suffix)).Select(entry => entry.Key).ToList())
				{
				    Data.Remove(key);
				}
			}
		}

		public void SetPrinterInfo(Document doc, PrinterInfo printerInfo)
		{
			lock(this)
			{
				CheckTransaction();

				string key = GetKey(doc, printerInfo.PrinterName);

				Data[key] = printerInfo;
			}
		}

		protected void Save(string fileName)
		{
			using(var ms = new MemoryStream())
			{
				var bf = new BinaryFormatter();
				bf.Serialize(ms, this);
			    Settings.SaveSettings(fileName, ms.ToArray());
			}
		}

		protected void Load(string fileName)
		{
			try
			{
                // Any failure, such as a missing or unreadable entry, falls into the catch and
                // starts from empty dictionaries.
                using (var ms = new MemoryStream(Settings.GetSettings(fileName)))
				{
					var bf = new BinaryFormatter();
					var result = (PrintSettings)bf.Deserialize(ms);
					// Only the two dictionaries are taken from the deserialized copy; the
					// transaction fields are NonSerialized and keep their current values.
					this.Data = result.Data;
                    this.DefaultPrinters = result.DefaultPrinters;
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e);
				Console.WriteLine("Init printer settings file since it is absent or corrupted");
				this.Data = new Dictionary<string, PrinterInfo>();
				this.DefaultPrinters = new Dictionary<string, string>();
			}
		}

		protected string GetKey(Document doc, string printerName)
		{
			// Example: format Label and printer P1 give Label--[#4%]--P1.
			return doc.Format.Name + Delimeter + printerName;
		}

		protected void Invoke(IEnumerable<Action> actions)
		{
			if(actions == null)
			{
				return;
			}
			foreach (var action in actions)
			{
				action();
			}
		}

		protected void PostProcessTransaction()
		{
			// The collection is detached before running, so each callback runs once and the next
			// transaction starts with none.
			var actions = OnTransactionClosed;
			OnTransactionClosed = null;
			Invoke(actions);
		}

        /// <summary>
        /// Static fields initialize in textual order, so PrinterSettingsFile is already set when
        /// this constructor calls Load with it.
        /// </summary>
        protected static PrintSettings Instance = new PrintSettings(new ConcurrentDictionary<string, PrinterInfo>(), new ConcurrentDictionary<string, string>());

	}
}
