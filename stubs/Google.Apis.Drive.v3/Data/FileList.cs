// Stand-in for Google.Apis.Drive.v3.Data.FileList: the result of a files list request.
using System.Collections.Generic;
using Google.Apis.Requests;

namespace Google.Apis.Drive.v3.Data
{
    public class FileList : IDirectResponseSchema
    {
        public virtual IList<File> Files { get; set; }

        public virtual string ETag { get; set; }
    }
}
