// Stand-in for Google.Apis.Drive.v3's FilesResource and the requests the chooser makes with it
// (list with a query, create a folder, upload a file, download a file), done on the local folder
// that stands for the Drive. Failures of an upload or a download are reported in the returned
// progress, not thrown.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Google.Apis.Download;
using Google.Apis.Upload;
using DriveFile = Google.Apis.Drive.v3.Data.File;

namespace Google.Apis.Drive.v3
{
    public class FilesResource
    {
        private readonly LocalDrive drive;

        internal FilesResource(LocalDrive drive)
        {
            this.drive = drive;
        }

        public virtual ListRequest List()
        {
            return new ListRequest(drive);
        }

        public virtual CreateRequest Create(DriveFile body)
        {
            return new CreateRequest(drive, body);
        }

        public virtual CreateMediaUpload Create(DriveFile body, Stream stream, string contentType)
        {
            return new CreateMediaUpload(drive, body, stream);
        }

        public virtual GetRequest Get(string fileId)
        {
            return new GetRequest(drive, fileId);
        }

        /// <summary>Lists the files and folders of the whole Drive that match <see cref="Q"/>.</summary>
        public class ListRequest
        {
            private readonly LocalDrive drive;

            internal ListRequest(LocalDrive drive)
            {
                this.drive = drive;
            }

            /// <summary>The search query; none lists everything.</summary>
            public virtual string Q { get; set; }

            /// <summary>The fields to return, e.g. "files(id, name)"; none returns them all.</summary>
            public virtual string Fields { get; set; }

            public Data.FileList Execute()
            {
                var matches = Query.Parse(Q);
                return new Data.FileList
                {
                    Files = drive.All().Where(matches).Select(file => LocalDrive.Pick(file, Fields)).ToList()
                };
            }
        }

        /// <summary>Creates a folder (or an empty file) from its metadata.</summary>
        public class CreateRequest
        {
            private readonly LocalDrive drive;
            private readonly DriveFile body;

            internal CreateRequest(LocalDrive drive, DriveFile body)
            {
                this.drive = drive;
                this.body = body;
            }

            public virtual string Fields { get; set; }

            public DriveFile Execute()
            {
                var path = drive.NewItemPath(body);
                if (body.MimeType == LocalDrive.FolderMimeType)
                    Directory.CreateDirectory(path);
                else
                    new FileStream(path, FileMode.CreateNew).Dispose();
                return LocalDrive.Pick(drive.Describe(path), Fields);
            }
        }

        /// <summary>Creates a file from its metadata and content. The content type is not kept: a
        /// local file's type follows from its name.</summary>
        public class CreateMediaUpload
        {
            private readonly LocalDrive drive;
            private readonly DriveFile body;
            private readonly Stream stream;

            internal CreateMediaUpload(LocalDrive drive, DriveFile body, Stream stream)
            {
                this.drive = drive;
                this.body = body;
                this.stream = stream;
            }

            public virtual string Fields { get; set; }

            /// <summary>Writes the stream, from its current position, to a new file.</summary>
            public async Task<IUploadProgress> UploadAsync()
            {
                try
                {
                    using (var target = new FileStream(drive.NewItemPath(body), FileMode.CreateNew))
                    {
                        await stream.CopyToAsync(target);
                        return new UploadProgress(UploadStatus.Completed, target.Length, null);
                    }
                }
                catch (Exception ex)
                {
                    return new UploadProgress(UploadStatus.Failed, 0, ex);
                }
            }
        }

        /// <summary>Gets a file; the chooser only downloads its content.</summary>
        public class GetRequest
        {
            private readonly LocalDrive drive;
            private readonly string fileId;

            internal GetRequest(LocalDrive drive, string fileId)
            {
                this.drive = drive;
                this.fileId = fileId;
            }

            /// <summary>Copies the file's content into the stream. A folder has no content, so
            /// asking for one fails.</summary>
            public async Task<IDownloadProgress> DownloadAsync(Stream stream)
            {
                try
                {
                    using (var source = System.IO.File.OpenRead(drive.PathOf(fileId)))
                    {
                        await source.CopyToAsync(stream);
                        return new DownloadProgress(DownloadStatus.Completed, source.Length, null);
                    }
                }
                catch (Exception ex)
                {
                    return new DownloadProgress(DownloadStatus.Failed, 0, ex);
                }
            }
        }

        private class UploadProgress : IUploadProgress
        {
            public UploadProgress(UploadStatus status, long bytesSent, Exception exception)
            {
                Status = status;
                BytesSent = bytesSent;
                Exception = exception;
            }

            public UploadStatus Status { get; }
            public long BytesSent { get; }
            public Exception Exception { get; }
        }

        private class DownloadProgress : IDownloadProgress
        {
            public DownloadProgress(DownloadStatus status, long bytesDownloaded, Exception exception)
            {
                Status = status;
                BytesDownloaded = bytesDownloaded;
                Exception = exception;
            }

            public DownloadStatus Status { get; }
            public long BytesDownloaded { get; }
            public Exception Exception { get; }
        }
    }
}
