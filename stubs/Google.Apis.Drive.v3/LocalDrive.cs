// Part of the stand-in for the Google Drive v3 client (Google.Apis.Drive.v3): the local folder
// that stands for the Drive. Its directories are the Drive's folders. An item's id is its path
// below the folder ('/'-separated) in URL-safe Base64, so it stays the same from run to run and
// can be put in a query as it is; the folder itself is "root".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using DriveFile = Google.Apis.Drive.v3.Data.File;

namespace Google.Apis.Drive.v3
{
    internal class LocalDrive
    {
        public const string FolderMimeType = "application/vnd.google-apps.folder";
        public const string RootId = "root";

        public LocalDrive(string folder)
        {
            Root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        /// <summary>Every file and folder below the root.</summary>
        public IEnumerable<DriveFile> All()
        {
            return new DirectoryInfo(Root).EnumerateFileSystemInfos("*", SearchOption.AllDirectories).Select(item => Describe(item.FullName));
        }

        public DriveFile Describe(string path)
        {
            var relative = RelativeOf(path);
            var isFolder = Directory.Exists(path);
            FileSystemInfo info = isFolder ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
            var parent = relative.Contains('/') ? relative.Substring(0, relative.LastIndexOf('/')) : "";
            return new DriveFile
            {
                Id = IdOf(relative),
                Name = info.Name,
                MimeType = isFolder ? FolderMimeType : MimeMapping.GetMimeMapping(info.Name),
                Parents = new List<string> { IdOf(parent) },
                Size = isFolder ? (long?)null : ((FileInfo)info).Length,
                ModifiedTime = info.LastWriteTime
            };
        }

        /// <summary>The local path of the item with this id.</summary>
        public string PathOf(string id)
        {
            if (id == RootId)
                return Root;
            var base64 = id.Replace('-', '+').Replace('_', '/');
            var relative = Encoding.UTF8.GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
            return Path.Combine(Root, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>The local path for a new item named in the metadata, in its first parent
        /// (the root if none). A folder cannot hold two items of one name, nor can a local name
        /// hold a path separator, as a Drive name can.</summary>
        public string NewItemPath(DriveFile body)
        {
            if (string.IsNullOrEmpty(body.Name) || body.Name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new IOException($"'{body.Name}' cannot be the name of a file in the local Drive folder.");
            var path = Path.Combine(PathOf(body.Parents?.FirstOrDefault() ?? RootId), body.Name);
            if (Directory.Exists(path) || System.IO.File.Exists(path))
                throw new IOException($"'{body.Name}' already exists in this folder.");
            return path;
        }

        /// <summary>A copy of the metadata with only the fields asked for, as in "id, name" or
        /// "files(id, name)"; no fields asked for returns all.</summary>
        public static DriveFile Pick(DriveFile file, string fields)
        {
            if (string.IsNullOrEmpty(fields))
                return file;
            var names = fields.Replace("files(", "").Replace(")", "").Split(',').Select(name => name.Trim()).ToList();
            return new DriveFile
            {
                Id = names.Contains("id") ? file.Id : null,
                Name = names.Contains("name") ? file.Name : null,
                MimeType = names.Contains("mimeType") ? file.MimeType : null,
                Parents = names.Contains("parents") ? file.Parents : null,
                Size = names.Contains("size") ? file.Size : null,
                ModifiedTime = names.Contains("modifiedTime") ? file.ModifiedTime : null
            };
        }

        private string RelativeOf(string path)
        {
            return path.Length <= Root.Length ? "" : path.Substring(Root.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
        }

        private static string IdOf(string relative)
        {
            if (relative.Length == 0)
                return RootId;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(relative)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
