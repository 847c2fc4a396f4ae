/*
 * Keeps per-user lists of favourite wizards, recent formats, favourite formats and recent files as
 * XML files in isolated storage, one file per list named by its STORAGE_NAME. The three UserList
 * types load once on first Instance access and cache the result, while RecentFilesList.Load reads
 * afresh on every call. Each load returns an empty list when no file exists; otherwise it
 * deserializes the file and sorts by Created, newest first. UserList.Add and RecentFilesList.Add
 * move an item to the front, and Save writes the whole list back, replacing the file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using BrilaRix.Model.UI;

namespace BrilaRix.Runtime
{
    /// <summary>
    /// Wrapper class on over the list of favorite wizards
    /// </summary>
    public class FavoriteWizardsList : UserList<FavoriteWizard>
    {
        private static FavoriteWizardsList _instance;
        /// <summary>
        /// First access loads from storage and caches the result; later accesses return that same
        /// object, whose changes reach the file when Save is called.
        /// </summary>
        public static FavoriteWizardsList Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                _instance = Load();
                return _instance;
            }
        }
        public override string GetStorageFileName()
        {
            return STORAGE_NAME;
        }

        static string STORAGE_NAME = "FavoriteWizards";
        private static FavoriteWizardsList Load()
        {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForDomain())
            {
                // No file under this name means nothing has been saved yet, so an empty list is
                // returned.
                if (isolatedStorageFile.GetFileNames(FavoriteWizardsList.STORAGE_NAME).Length == 0)
                {
                    return new FavoriteWizardsList();
                }
                using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(STORAGE_NAME, FileMode.Open, isolatedStorageFile))
                {
                    // Any deserialization error is swallowed and an empty list returned in its
                    // place.
                    try
                    {
                        var fileStorage = new XmlSerializer(typeof(FavoriteWizardsList));

                        var list = (FavoriteWizardsList)fileStorage.Deserialize(isolatedStorageFileStream);
                        // Descending by Created, so the newest entry comes first.
                        list.Sort(a => a.Created, false);
                        return list;
                    }
                    catch
                    {
                    }
                    return new FavoriteWizardsList();
                }
            }
        }
    }
    /// <summary>
    /// Wrapper class over the list of recent formats
    /// </summary>
    public class RecentFormatsList : UserList<RecentFormat>
    {
        static string STORAGE_NAME = "RecentFormats";


        private static RecentFormatsList _instance;
        public static RecentFormatsList Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                _instance = Load();
                return _instance;
            }
        }
        public override string GetStorageFileName()
        {
            return STORAGE_NAME;
        }

        private static RecentFormatsList Load()
        {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForDomain())
            {
                if (isolatedStorageFile.GetFileNames(STORAGE_NAME).Length == 0)
                {
                    return new RecentFormatsList();
                }
                using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(STORAGE_NAME, FileMode.Open, FileAccess.Read, isolatedStorageFile))
                {
                    var fileStorage = new XmlSerializer(typeof(RecentFormatsList));
                    // Unlike the wizards list, a deserialization error here propagates to whoever
                    // first reads Instance.
                    var list = (RecentFormatsList)fileStorage.Deserialize(isolatedStorageFileStream);
                    list.Sort(a=>a.Created, false);
                    return list;
                }
            }
        }
    }
    /// <summary>
    /// Wrapper class over the list of favorite formats
    /// </summary>
    public class FavoriteFormatList : UserList<FavoriteFormat>
    {
        static string STORAGE_NAME = "FavoriteFormats";


        private static FavoriteFormatList _instance;
        public static FavoriteFormatList Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                _instance = Load();
                return _instance;
            }
        }
        public override string GetStorageFileName()
        {
            return STORAGE_NAME;
        }

        private static FavoriteFormatList Load()
        {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForDomain())
            {
                if (isolatedStorageFile.GetFileNames(STORAGE_NAME).Length == 0)
                {
                    return new FavoriteFormatList();
                }
                using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(STORAGE_NAME, FileMode.Open, FileAccess.Read, isolatedStorageFile))
                {
                    var fileStorage = new XmlSerializer(typeof(FavoriteFormatList));
                    var list =  (FavoriteFormatList)fileStorage.Deserialize(isolatedStorageFileStream);
                    list.Sort(a=>a.Created, false);
                    return list;
                }
            }
        }
    }
    /// <summary>
    /// Base class for saving user lists for favourite wizards and formats
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class UserList<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Each subclass names its own file so Save writes each list separately.
        /// </summary>
        public abstract string GetStorageFileName();


        /// <summary>
        /// Move-to-front add: an equal item already present is removed, then the item goes to index
        /// 0. Example: [A, B, C] with Add(C) gives [C, A, B]. This hides Collection&lt;T&gt;.Add,
        /// so calls through a base-type reference still append.
        /// </summary>
        public void Add(T favoriteFormat)
        {
            if (Contains(favoriteFormat))
            {
                Remove(favoriteFormat);
            }
            Insert(0, favoriteFormat);
        }

        /// <summary>
        /// Items not in the list are ignored.
        /// </summary>
        public void RemoveRange(IEnumerable<T> favoriteFormats)
        {
            foreach (var favoriteFormat in favoriteFormats)
            {
                Remove(favoriteFormat);
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file, so after a successful save the file holds
        /// exactly the current contents.
        /// </summary>
        public void Save()
        {
            using (var isolatedStorageFile = IsolatedStorageFile.GetUserStoreForDomain())
            using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(GetStorageFileName(), FileMode.Create, FileAccess.Write, isolatedStorageFile))
            {
                // Uses the runtime type, so the file holds the derived list type that its Load
                // deserializes.
                var fileStorage = new XmlSerializer(GetType());
                fileStorage.Serialize(isolatedStorageFileStream, this);
            }
        }
    }  


    /// <summary>
    /// Wrapper class over the list of recent files
    /// </summary>
    public class RecentFilesList : ObservableCollection<RecentFile>
    {
        /// <summary>
        /// Upper bound on stored entries.
        /// </summary>
        readonly int maxCount = 10;
        /// <summary>
        /// Same move-to-front rule as UserList.Add, then the last entry is dropped once the count
        /// passes ten. Example: ten entries plus a new path gives eleven, and the entry at the end
        /// is removed.
        /// </summary>
        public void Add(RecentFile recentFile)
        {
            if (Contains(recentFile))
            {
                Remove(recentFile);
            }
            Insert(0, recentFile);
            if (Count > maxCount)
            {
                RemoveAt(Count - 1);
            }
        }

        public void Add(string filename)
        {
            Add(new RecentFile(filename));
        }

        /// <summary>
        /// Writes to the RecentFiles file, replacing earlier contents; unlike the UserList types,
        /// it names the file directly.
        /// </summary>
        public void Save()
        {
            using (var isolatedStorageFile = IsolatedStorageFile.GetUserStoreForDomain())
            using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(STORAGE_NAME, FileMode.Create, FileAccess.Write, isolatedStorageFile))
            {
                var fileStorage = new XmlSerializer(GetType());
                fileStorage.Serialize(isolatedStorageFileStream, this);
            }
        }

        static string STORAGE_NAME = "RecentFiles";
        /// <summary>
        /// Reads the stored list, drops entries whose FullPath no longer exists on disk, then sorts
        /// newest first; nothing is cached.
        /// </summary>
        public static RecentFilesList Load()
        {
            using (IsolatedStorageFile isolatedStorageFile = IsolatedStorageFile.GetUserStoreForDomain())
            {
                if (isolatedStorageFile.GetFileNames(STORAGE_NAME).Length == 0)
                {
                    return new RecentFilesList();
                }
                using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(STORAGE_NAME, FileMode.Open, FileAccess.Read, isolatedStorageFile))
                {
                    var fileStorage = new XmlSerializer(typeof(RecentFilesList));
                    var list = (RecentFilesList)fileStorage.Deserialize(isolatedStorageFileStream);
                    // ToList takes a snapshot of the missing entries, so removal does not alter
                    // the collection while it is enumerated.
                    foreach (var recentFile in list.Select(recentFile => new { recentFile, fileInfo = new FileInfo(recentFile.FullPath) }).Where(a => !a.fileInfo.Exists).Select(a => a.recentFile).ToList())
                    {
                        list.Remove(recentFile);
                    }
                    list.Sort(a=>a.Created, false);
                    return list;
                }
            }
        }
    }

}
