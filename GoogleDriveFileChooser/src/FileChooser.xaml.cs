/*
 * Shows a WPF dialog that browses the signed-in user's Google Drive and either downloads a chosen
 * file into memory or uploads a given stream as a new .pemx file, depending on which constructor
 * built it. Each constructor records the mode and stream, then starts the async sign-in. Only
 * after sign-in succeeds is the XAML loaded and the folder tree built by recursive Drive queries.
 * Selecting a tree folder lists its files and sets the upload target. The open or save action ends
 * by setting DialogResult, so callers read stream and FileName after ShowDialog returns true.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GoogleDriveFileChooser
{
    public partial class FileChooser : Window
    {
        /// <summary>
        /// Created by InitializeDriveService; every Drive call in this class goes through it, so
        /// none may run before sign-in succeeds.
        /// </summary>
        DriveService _driveService;
        /// <summary>
        /// In open mode this starts as an empty stream and is replaced by the downloaded content;
        /// in save mode it is the caller's content to upload.
        /// </summary>
        public Stream stream;
        /// <summary>
        /// Set to the Drive name of the file being opened, before the download starts; callers use
        /// it after a true dialog result.
        /// </summary>
        public string FileName;
        /// <summary>
        /// Parent folder for uploads. "root" is the Drive API alias for the My Drive top folder,
        /// and it stays until a tree folder is listed successfully.
        /// </summary>
        private string FolderId = "root";
        /// <summary>
        /// True selects open mode and false selects save mode; it decides which buttons are shown
        /// and what a double-click does.
        /// </summary>
        private bool _openFile;
        private string baseDir;
        /// <summary>
        /// Folder of the token store, derived from baseDir in StartApplication; logout deletes it.
        /// </summary>
        private string credPath;

        public FileChooser(string cultureCode, string baseDir)
        {
            // The culture is applied to the thread before anything is formatted, so modified times
            // written with the "g" pattern follow it; new CultureInfo throws on an unknown code.
            var specificCulture = new CultureInfo(cultureCode);
            Thread.CurrentThread.CurrentCulture = specificCulture;
            Thread.CurrentThread.CurrentUICulture = specificCulture;
            this._openFile = true;
            this.stream = new MemoryStream();
            this.baseDir = baseDir;
            // StartApplication is async void, so the constructor returns at its first await and
            // the window finishes setting up later.
            StartApplication();
        }

        public FileChooser(Stream stream, string baseDir)
        {
            // Save mode leaves the thread culture untouched and uploads this stream as given.
            this.stream = stream;
            this._openFile = false;
            this.baseDir = baseDir;
            StartApplication();
        }

        public async void StartApplication()
        {
            credPath = System.IO.Path.Combine(baseDir, "DriveAPIAuth");

            // Load assemblies from various possible locations
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                // Only Newtonsoft.Json requests are answered. The candidate paths are tried in
                // order and the first existing file is loaded; returning null leaves the default
                // failure for any other name, or when no candidate exists.
                if (args.Name.Contains("Newtonsoft.Json"))
                {
                    string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    string[] possiblePaths = new[] {
                        Path.Combine(baseDirectory, "Newtonsoft.Json.dll"),
                        Path.Combine(baseDirectory, "bin", "Debug", "Newtonsoft.Json.dll"),
                        Path.Combine(baseDirectory, "bin", "Release", "Newtonsoft.Json.dll"),
                        Path.Combine(baseDirectory, "..", "..", "..", "GoogleDriveFileChooser", "bin", "Debug", "Newtonsoft.Json.dll"),
                        Path.Combine(baseDirectory, "..", "..", "..", "GoogleDriveFileChooser", "bin", "Release", "Newtonsoft.Json.dll")
                    };

                    foreach (var path in possiblePaths)
                    {
                        if (System.IO.File.Exists(path))
                        {
                            return System.Reflection.Assembly.LoadFrom(path);
                        }
                    }
                }
                return null;
            };

            // InitializeComponent waits for this await, so the named controls exist only after
            // sign-in; on failure the window is closed without its XAML ever loading.
            var isInitialized = await InitializeDriveService();
            
            if (isInitialized)
            {
                InitializeComponent();
                // The whole folder tree is fetched from Drive here, before the dialog is shown.
                LoadRootFolder();

                if (_openFile)
                {
                    // Open mode hides every save control and save mode hides the open button; the
                    // last assignment, Collapsed, also removes them from the layout.
                    SaveButton.IsEnabled = false;
                    SaveButton.Visibility = Visibility.Hidden;
                    SaveButton.Visibility = Visibility.Collapsed;
                    FileNameLabel.Visibility = Visibility.Hidden;
                    FileNameLabel.Visibility = Visibility.Collapsed;
                    ExtensionLabel.Visibility = Visibility.Hidden;
                    ExtensionLabel.Visibility = Visibility.Collapsed;
                    FileNameTextBox.Visibility = Visibility.Hidden;
                    FileNameTextBox.Visibility = Visibility.Collapsed;
                }
                else
                {
                    OpenButton.IsEnabled = false;
                    OpenButton.Visibility = Visibility.Hidden;
                    OpenButton.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                Close();
            }
        }

        private async Task<bool> InitializeDriveService()
        {
            try
            {
                // AuthorizeAsync reuses a token stored in the FileDataStore under credPath when
                // one exists, and otherwise runs the interactive sign-in and writes the new token
                // there. Both branches load the client secrets from credentials.json, resolved
                // against the process's current directory.
                if (Directory.Exists(credPath) && Directory.GetFiles(credPath).Any())
                {
                    using (var stream = new FileStream("credentials.json", FileMode.Open, FileAccess.Read))
                    {
                        GoogleClientSecrets clientSecrets = GoogleClientSecrets.Load(stream);
                        UserCredential credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                            clientSecrets.Secrets,
                            new[] { DriveService.Scope.Drive },
                            "user",
                            CancellationToken.None,
                            new FileDataStore(credPath, true)
                        );

                        // The credential is attached as the HTTP initializer, so each request this
                        // service sends carries the user's access token.
                        _driveService = new DriveService(new BaseClientService.Initializer()
                        {
                            HttpClientInitializer = credential,
                            ApplicationName = "DriveFileLister",
                        });

                        return true;
                    }
                }
                else
                {
                    using (var stream = new FileStream("credentials.json", FileMode.Open, FileAccess.Read))
                    {
                        GoogleClientSecrets clientSecrets = GoogleClientSecrets.Load(stream);
                        UserCredential credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                            clientSecrets.Secrets,
                            new[] { DriveService.Scope.Drive },
                            "user",
                            CancellationToken.None,
                            new FileDataStore(credPath, true)
                        );

                        _driveService = new DriveService(new BaseClientService.Initializer()
                        {
                            HttpClientInitializer = credential,
                            ApplicationName = "DriveFileLister",
                        });

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing credentials.json, is shown and reported as false.
                MessageBox.Show("Error loading files: " + ex.Message);
                return false;
            }
        }

        private void LoadRootFolder()
        {
            // The root node uses the "root" alias so its children can be queried like those of any
            // other folder.
            var rootFolder = new FolderItem
            {
                Id = "root",
                Name = "My Drive",
                SubFolders = new List<FolderItem>()
            };

            FolderTreeView.Items.Add(rootFolder);
            LoadSubFolders(rootFolder);
        }

        /// <summary>
        /// Walks the folder tree depth first, with one synchronous request per folder, filling
        /// SubFolders. For a Drive where folder A holds folder B, three requests run: root, A and
        /// B.
        /// </summary>
        private void LoadSubFolders(FolderItem folder)
        {
            var request = _driveService.Files.List();
            // Only folders directly inside this folder and not in the trash are returned, and
            // Fields trims each result to its id and name.
            request.Q = $"mimeType = 'application/vnd.google-apps.folder' and '{folder.Id}' in parents and trashed = false";
            request.Fields = "files(id, name)";

            var result = request.Execute();

            foreach (var file in result.Files)
            {
                var subFolder = new FolderItem
                {
                    Id = file.Id,
                    Name = file.Name,
                    SubFolders = new List<FolderItem>()
                };
                folder.SubFolders.Add(subFolder);
                LoadSubFolders(subFolder);
            }
        }

        private void FolderTreeView_SelectedItem(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is FolderItem selectedFolder)
            {
                try
                {
                    LoadFilesInFolder(selectedFolder.Id);
                    // FolderId changes only after the listing succeeds, so a failed listing leaves
                    // the previous upload target in place.
                    FolderId = selectedFolder.Id;
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error loading files: " + ex.Message);
                }
            }
        }

        private void LoadFilesInFolder(string folderId)
        {
            var request = _driveService.Files.List();
            // Returns everything in the folder except folders, plus any folder whose name contains
            // .pemx, so such folders are listed like files.
            request.Q = $"'{folderId}' in parents and (mimeType != 'application/vnd.google-apps.folder' or name contains '.pemx')";
            request.Fields = "files(id, name, size, modifiedTime, mimeType)";

            var result = request.Execute();
            // Values are preformatted for display. Size is whole kilobytes by integer division, so
            // 1500 bytes gives "1 KB" and 500 gives "0 KB". Items with no size or time show N/A,
            // and the icon depends on whether the MIME type contains "folder".
            var fileList = result.Files.Select(file => new FileItem
            {
                Id = file.Id,
                Name = file.Name,
                Size = file.Size.HasValue ? $"{file.Size.Value / 1024} KB" : "N/A",
                ModifiedTime = file.ModifiedTime.HasValue ? file.ModifiedTime.Value.ToString("g") : "N/A",
                Icon = file.MimeType.Contains("folder") ? "images/folder.png" : "images/brilarix.png"
            }).ToList();

            // Replacing ItemsSource swaps out the whole list, which drops any previous selection.
            FileListView.ItemsSource = fileList;
        }

        private async void FileListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // In open mode a double-click downloads the selected file. In save mode it copies the
            // file's name into the text box with every .pemx removed, and SaveFile adds the
            // extension back.
            if (_openFile)
            {
                await OpenFile();

            }
            else
            {
                var selectedItem = FileListView.SelectedItem as FileItem;
                if (selectedItem != null)
                {
                    this.FileNameTextBox.Text = selectedItem.Name.Replace(".pemx", "");
                }
            }
        }

        private void CreateFolderButton_Click(object sender, RoutedEventArgs e)
        {
            // The new folder goes under the folder selected in the tree, not under FolderId.
            var selectedFolder = FolderTreeView.SelectedItem as FolderItem;
            if (selectedFolder != null)
            {
                FolderNameDialog dialog = new FolderNameDialog();
                dialog.Owner = this;
                if (dialog.ShowDialog() == true)
                {
                    string newFolderName = dialog.FolderName;
                    try
                    {
                        var folderMetadata = new Google.Apis.Drive.v3.Data.File()
                        {
                            Name = newFolderName,
                            MimeType = "application/vnd.google-apps.folder",
                            Parents = new List<string> { selectedFolder.Id }
                        };

                        // Execute is synchronous and asks only for id and name, which are all the
                        // tree node needs.
                        var request = _driveService.Files.Create(folderMetadata);
                        request.Fields = "id, name";
                        var file = request.Execute();

                        var newFolder = new FolderItem
                        {
                            Id = file.Id,
                            Name = file.Name,
                            SubFolders = new List<FolderItem>()
                        };
                        // The node is added to the in-memory tree and the view is refreshed,
                        // without querying Drive again.
                        selectedFolder.SubFolders.Add(newFolder);
                        MessageBox.Show($"Folder '{newFolderName}' created successfully.", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
                        FolderTreeView.Items.Refresh();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error creating folder: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            else
            {
                MessageBox.Show("Please, selecte a folder where you want to create the new folder.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private async void LogoutButton_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the tree and deleting the token store means the next InitializeDriveService
            // finds no stored token and asks for sign-in again before the tree is rebuilt.
            FolderTreeView.Items.Clear();
            if (Directory.Exists(credPath))
            {
                Directory.Delete(credPath, true);
                MessageBox.Show("Logged out successfully. Please log in again.");
            }
            await InitializeDriveService();

            LoadRootFolder();
        }

        private async void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            await OpenFile();
        }

        private async Task OpenFile()
        {
            try
            {
                var selectedItem = FileListView.SelectedItem as FileItem;
                if (selectedItem == null)
                {
                    MessageBox.Show("Please select a file to open.");
                    return;
                }

                this.FileName = selectedItem.Name;

                // Files.Get with DownloadAsync fetches the file's content, not its metadata, into
                // a fresh stream.
                var request = _driveService.Files.Get(selectedItem.Id);

                var download = new MemoryStream();
                var downloadProgress = await request.DownloadAsync(download);
                // On a failed download, stream keeps its previous content and the dialog stays
                // open.
                if (downloadProgress.Status != Google.Apis.Download.DownloadStatus.Completed)
                {
                    MessageBox.Show("Error opening file: " + downloadProgress.Exception?.Message);
                    return;
                }
                this.stream = download;

                // Rewinding lets the caller read the content from the start.
                download.Position = 0;

                // Setting DialogResult makes ShowDialog return true.
                this.DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error opening file: " + ex.Message);
            }
        }

        private async void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            await SaveFile();
        }
        private async Task SaveFile()
        {
            // The name always gets .pemx appended. The parent is the last successfully listed
            // folder, or the Drive root if none was listed.
            var fileMetadata = new Google.Apis.Drive.v3.Data.File()
            {
                Name = this.FileNameTextBox.Text + ".pemx",
                Parents = new List<string> { this.FolderId }

            };
            try
            {
                var request = _driveService.Files.Create(fileMetadata, this.stream, "application/unknown");
                request.Fields = "id";
                Google.Apis.Upload.IUploadProgress uploadProgress;
                try
                {
                    uploadProgress = await request.UploadAsync();

                }
                catch (Exception ex)
                {
                    // Upload errors are written to the console, reported, and the dialog stays
                    // open. UploadAsync also reports failure through its returned progress
                    // rather than by throwing.
                    Console.WriteLine(ex.ToString());
                    MessageBox.Show("Error saving file: " + ex.Message);
                    return;
                }
                // Failure can also arrive through the returned status instead of an exception, so
                // both paths are checked before success is reported.
                if (uploadProgress.Status != Google.Apis.Upload.UploadStatus.Completed)
                {
                    MessageBox.Show("Error saving file: " + uploadProgress.Exception?.Message);
                    return;
                }

                MessageBox.Show("File uploaded successfully.");

                this.DialogResult = true;
                Close();
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Tree node model; SubFolders is filled by LoadSubFolders and by CreateFolderButton_Click.
    /// </summary>
    public class FolderItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<FolderItem> SubFolders { get; set; }
    }

    /// <summary>
    /// Row model for the file list. All display values are strings already formatted by
    /// LoadFilesInFolder, while Id is kept for the download.
    /// </summary>
    public class FileItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Size { get; set; }
        public string ModifiedTime { get; set; }
        public string Icon { get; set; }
    }
}
