/*
 * Opens a PAN-MARK compound storage file and turns it into a Project through one lazily created
 * shared instance. OpenPanMarkFile checks that the file exists and is a storage file, opens it as
 * IStorage, then picks a reader by extension (.lbl, .wir or .pip). The document's format is
 * converted and offered through LegacyFileManager's dialog, and the chosen format goes with the
 * document to the matching converter. The storage is released in a finally block on every path
 * once opened.
 */
using DevExpress.Mvvm;
using BrilaRix.Model;
using BrilaRix.Runtime.Panmark;
using BrilaRix.Runtime.Panmark.Converters;
using BrilaRix.Runtime.Panmark.Model;
using BrilaRix.Runtime.Panmark.Readers;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BrilaRix.Runtime
{
    public sealed class PanMarkFileManager
    {
        private static readonly object SyncRoot = new object();
        private IDialogService _openLegacyFileService; 
        #region SingletonPattern
        /// <summary>
        /// volatile so a thread that skips the lock on the outer check sees a fully built instance.
        /// </summary>
        private static volatile PanMarkFileManager _instance;

        private PanMarkFileManager()
        {
        }

        public static PanMarkFileManager Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids the lock after creation, and the
                // inner test stops two threads that both saw null from each building an instance.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new PanMarkFileManager();
                    }
                }

                return _instance;
            }
        }

        #endregion SingletonPattern

        #region PublicMethods
        /// <summary>
        /// Returns null when the dialog yields no format; throws PanMarkFileProcessingException for
        /// a missing file, a non-storage file, a failed open or an unknown extension.
        /// </summary>
        public Project OpenPanMarkFile(string fileName, IDialogService openLegacyFileService)
        {
            // Kept on the shared instance, so each call replaces the previous caller's service.
            _openLegacyFileService = openLegacyFileService;
            if (!File.Exists(fileName))
            {
                var ex1 = new PanMarkFileProcessingException("PAN-MARK File was not found on path:" + fileName);
                
                throw ex1;
            }

            if (OleStorageReader.StgIsStorageFile(fileName) !=0)
            {
                var ex2 = new PanMarkFileProcessingException("Not valid PAN-MARK file was specified on path:" + fileName);

                throw ex2;
            }
            var iid = new Guid("0000000b-0000-0000-C000-000000000046");
            IStorage StgStorage = null;
            // On a nonzero result the method throws before the try block, since there is no
            // storage to release.
            var res = OleStorageReader.StgOpenStorageEx(fileName, 262160, 0, 0, IntPtr.Zero, IntPtr.Zero, ref iid, ref StgStorage);
            if(res != 0)
            {
                var ex3 = new PanMarkFileProcessingException("Cannot opent PAN-MARK file on path:" + fileName + " error code is:" + res);

                throw ex3;
            }
            try
            {
            // ToLower makes the extension test case-insensitive, so "A.LBL" takes this branch.
            if(fileName.ToLower().EndsWith(".lbl"))
            {
                var document = PanMarkLabelDocReader.Instance.ReadDocument(StgStorage);
                var format = LegacyFileManager.ShowProcessOpenLegacyFileDialog(PanMarkFormatConverter.Instance.ConvertPanMarkFormat(document.Format), _openLegacyFileService);
                if(format != null)
                {
                    return PanMarkLabelDocConverter.Instance.ConvertPanMarkDocument(document, format);
                }              
            }
            else if(fileName.ToLower().EndsWith(".wir"))
            {
                var document = PanMarkWireDocReader.Instance.ReadDocument(StgStorage);
                var format = LegacyFileManager.ShowProcessOpenLegacyFileDialog(PanMarkFormatConverter.Instance.ConvertPanMarkFormat(document.Format), _openLegacyFileService);
                if(format !=null)
                {
                    return PanMarkWireDocConverter.Instance.ConvertPanMarkDocument(document, format);
                }               
            }
            else if(fileName.ToLower().EndsWith(".pip"))
            {
                var document = PanMarkPipeDocReader.Instance.ReadDocument(StgStorage);
                var format = LegacyFileManager.ShowProcessOpenLegacyFileDialog(PanMarkFormatConverter.Instance.ConvertPanMarkFormat(document.Format), _openLegacyFileService);
                if(format !=null)
                {
                    return PanMarkPipeDocConverter.Instance.ConvertPanMarkDocument(document, format);
                }               
            }
            else
            {
                // Thrown inside the try, so the opened storage is still released.
                var ex6 = new PanMarkFileProcessingException("Invalid extension found for Pan-Marker File " + fileName);
                throw ex6;
            }            
            // Reached only when a dialog returned a null format.
            return null;            
            }
            finally
            {
                if (StgStorage != null && Marshal.IsComObject(StgStorage))
                    Marshal.ReleaseComObject(StgStorage);
            }
        }
        #endregion PublicMethods
    }
}
