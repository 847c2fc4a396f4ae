// Stand-in for Google.Apis.Drive.v3.Data.File: the metadata of a Drive file or folder, with the
// members the chooser reads or sets. Locally it describes a file or directory of the Drive folder.
using System;
using System.Collections.Generic;
using Google.Apis.Requests;

namespace Google.Apis.Drive.v3.Data
{
    public class File : IDirectResponseSchema
    {
        public virtual string Id { get; set; }

        public virtual string Name { get; set; }

        /// <summary>"application/vnd.google-apps.folder" for a folder.</summary>
        public virtual string MimeType { get; set; }

        /// <summary>The ids of the folders that hold the item.</summary>
        public virtual IList<string> Parents { get; set; }

        /// <summary>Size in bytes; folders have none.</summary>
        public virtual long? Size { get; set; }

        public virtual DateTime? ModifiedTime { get; set; }

        public virtual string ETag { get; set; }
    }
}
