// Stand-in for Google.Apis.Drive.v3's DriveService (the Drive v3 client is not served here):
// the Drive it serves is a local folder, named by the environment variable GOOGLE_DRIVE_FOLDER
// (default: the GoogleDrive folder under the user's local application data). The service's HTTP
// client (with the signed-in credential) is set up by the served BaseClientService but not used.
using System;
using System.Collections.Generic;
using System.IO;
using Google.Apis.Services;

namespace Google.Apis.Drive.v3
{
    public class DriveService : BaseClientService
    {
        private const string FolderSetting = "GOOGLE_DRIVE_FOLDER";

        private readonly LocalDrive drive;

        public DriveService(Initializer initializer) : base(initializer)
        {
            var folder = Environment.GetEnvironmentVariable(FolderSetting);
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GoogleDrive");
            drive = new LocalDrive(folder);
            Files = new FilesResource(drive);
        }

        /// <summary>The OAuth scopes that sign-in asks for.</summary>
        public class Scope
        {
            /// <summary>Full access to the user's Drive.</summary>
            public const string Drive = "https://www.googleapis.com/auth/drive";
        }

        public virtual FilesResource Files { get; }

        public override string Name => "drive";

        public override string BaseUri => new Uri(drive.Root + Path.DirectorySeparatorChar).AbsoluteUri;

        public override string BasePath => "";

        public override IList<string> Features => new string[0];
    }
}
