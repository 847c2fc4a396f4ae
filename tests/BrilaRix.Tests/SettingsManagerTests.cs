/*
 * Saves recent files, recent formats and favourite formats to the user's isolated storage and
 * reads them back through each list's Load, as the program does at start. The constructor copies
 * any existing store files into memory, and Dispose writes them back or deletes files that did not
 * exist before. Real files in a temporary directory are created with NewFile, because the recent
 * files list drops paths that no longer exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using BrilaRix.Model.UI;
using BrilaRix.Runtime;
using Xunit;

namespace BrilaRix.Tests
{
    // Recent files, recent formats and favourite formats: kept in the user's isolated storage
    // (SettingsManager.cs) and read back the way the program reads them at start. The user's own
    // lists are put back afterwards.
    public class SettingsManagerTests : IDisposable
    {
        /// <summary>
        /// The store files that are backed up and put back.
        /// </summary>
        private static readonly string[] StorageNames = { "RecentFiles", "RecentFormats", "FavoriteFormats" };

        /// <summary>
        /// A name missing from this map means the file did not exist before, so Dispose deletes it.
        /// </summary>
        private readonly Dictionary<string, byte[]> _saved = new Dictionary<string, byte[]>();

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "brilarix-recent-" + Guid.NewGuid().ToString("N"));

        public SettingsManagerTests()
        {
            Directory.CreateDirectory(_dir);
            // The user-and-domain store, the same one the lists are read from.
            using (var store = IsolatedStorageFile.GetUserStoreForDomain())
            {
                foreach (var name in StorageNames.Where(n => store.FileExists(n)))
                {
                    using (var stream = store.OpenFile(name, FileMode.Open))
                    using (var copy = new MemoryStream())
                    {
                        stream.CopyTo(copy);
                        _saved[name] = copy.ToArray();
                    }
                }
            }
        }

        public void Dispose()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForDomain())
            {
                foreach (var name in StorageNames)
                {
                    if (_saved.ContainsKey(name))
                    {
                        // FileMode.Create replaces whatever a test wrote with the saved bytes.
                        using (var stream = store.OpenFile(name, FileMode.Create))
                        {
                            stream.Write(_saved[name], 0, _saved[name].Length);
                        }
                    }
                    else if (store.FileExists(name))
                    {
                        store.DeleteFile(name);
                    }
                }
            }
            Directory.Delete(_dir, true);
        }

        private string NewFile(string name)
        {
            string file = Path.Combine(_dir, name);
            // The file only has to exist, so it is left empty.
            File.WriteAllText(file, "");
            return file;
        }

        // Entries opened a given number of minutes apart (the lists are ordered by that time).
        private static readonly DateTime Start = new DateTime(2026, 1, 5, 8, 0, 0);

        /// <summary>
        /// Created is set explicitly so the minute value alone decides the order.
        /// </summary>
        private static RecentFile Opened(string file, int minute)
        {
            return new RecentFile(file) { Created = Start.AddMinutes(minute) };
        }

        private static T LoadAtStart<T>()
        {
            // Calls the type's non-public static, parameterless Load by reflection. Invoke gets
            // null as the instance because the method is static, and null as the arguments because
            // it takes none.
            return (T)typeof(T).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        [Fact]
        public void RecentFilesAreKeptNewestFirstWithoutMissingFiles()
        {
            string first = NewFile("first.pemx"), second = NewFile("second.pemx");
            var recent = new RecentFilesList();
            recent.Add(Opened(first, 0));
            // This path is never created, so Load leaves it out.
            recent.Add(Opened(Path.Combine(_dir, "deleted.pemx"), 1));
            recent.Add(Opened(second, 2));
            // The first file is opened again at minute 3. Reading back gives first and then
            // second, one entry each, with the later time deciding the place.
            recent.Add(Opened(first, 3));
            recent.Save();

            RecentFilesList read = RecentFilesList.Load();

            Assert.Equal(new[] { first, second }, read.Select(f => f.FullPath));
        }

        [Fact]
        public void RecentFilesKeepTheTenNewest()
        {
            var recent = new RecentFilesList();
            // Files 0 to 11 are opened at minutes 0 to 11. Only the ten newest come back, 11 down
            // to 2.
            for (int i = 0; i < 12; i++)
            {
                recent.Add(Opened(NewFile(i + ".pemx"), i));
            }
            recent.Save();

            RecentFilesList read = RecentFilesList.Load();

            Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => Path.Combine(_dir, i + ".pemx")), read.Select(f => f.FullPath));
        }

        [Fact]
        public void RecentFormatsAndFavouritesAreReadBack()
        {
            var recent = RecentFormatsList.Instance;
            // The list instances are shared singletons, so they are cleared before adding to keep
            // content from other runs out.
            recent.Clear();
            recent.Add(new RecentFormat { FormatName = "T50X000", PrinterTypeName = "TDP43HE", Created = Start.AddMinutes(0) });
            recent.Add(new RecentFormat { FormatName = "T50X000", PrinterTypeName = "TDP43ME", Created = Start.AddMinutes(1) });
            // Adding the same format and printer type pair again keeps one entry for it, and the
            // newest comes first: TDP43HE, then TDP43ME.
            recent.Add(new RecentFormat { FormatName = "T50X000", PrinterTypeName = "TDP43HE", Created = Start.AddMinutes(2) });
            recent.Save();
            var favourites = FavoriteFormatList.Instance;
            favourites.Clear();
            favourites.Add(new FavoriteFormat { FormatName = "M2X", PrinterTypeName = "TDP43HE" });
            favourites.Add(new FavoriteFormat { FormatName = "M2X", PrinterTypeName = "TDP43HE", IsTemplate = true });
            // Removing the entry without IsTemplate leaves the template one, so IsTemplate is part
            // of how entries are matched.
            favourites.RemoveRange(new[] { new FavoriteFormat { FormatName = "M2X", PrinterTypeName = "TDP43HE" } });
            favourites.Save();

            // The lists are read fresh from storage instead of through Instance, so the check
            // covers what was written to disk rather than the lists in memory.
            var readRecent = LoadAtStart<RecentFormatsList>();
            var readFavourites = LoadAtStart<FavoriteFormatList>();

            Assert.Equal(new[] { "TDP43HE", "TDP43ME" }, readRecent.Select(f => f.PrinterTypeName));
            var favourite = Assert.Single(readFavourites);
            Assert.True(favourite.IsTemplate);
        }
    }
}
