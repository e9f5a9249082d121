using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace PhotoGallery
{
    /// <summary>
    /// Provides access to each photo system properties
    /// </summary>
    public class Photo
    {
        private string m_Name;
        private DateTime m_DateTime;
        private string m_Size;
        private string m_Path;

        /// <summary>
        /// Initialize a Photo based on the file path
        /// </summary>
        /// <param name="filename">the full path to the photo file</param>
        public Photo(string filename)
        {
            // The file must exist, or reading Length throws. All values are captured once and
            // never refreshed.
            FileInfo fileInfo = new FileInfo(filename);

            // Whole KB by integer division, e.g. 1536 bytes gives "1 KB", 500 bytes gives "0 KB",
            // 2,000,000 bytes gives "1,953 KB" with culture separators.
            m_Size = (fileInfo.Length / 1024).ToString("N0") + " KB";
            m_DateTime = fileInfo.LastWriteTime;
            m_Name = fileInfo.Name;
            m_Path = fileInfo.DirectoryName;
        }
        /// <summary>
        /// Gets the name of the picture file without path
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }
        /// <summary>
        /// Get the last modified time stamp of the picture file
        /// </summary>
        public DateTime DateTime
        {
            get { return m_DateTime; }
        }
        /// <summary>
        /// Get the size of the picture file
        /// </summary>
        public string Size
        {
            get { return m_Size; }
        }
        /// <summary>
        /// Get the file system location of the picture
        /// </summary>
        /// <remarks>Does not include the file name</remarks>
        public string Path
        {
            get { return m_Path; }
        }
        /// <summary>
        /// Get the file system location of the picture including the file name
        /// </summary>
        public string FullPath
        {
            get
            {
                return System.IO.Path.Combine(Path, Name);
            }
        }
        /// <summary>
        /// Controls how the object is expressed as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
           
            return Name;
        }
    }
    /// <summary>
    /// Provides access to the Collection<Photo> range of methods and automatically track and raise
    /// events when contents is changed.
    /// </summary>
    public class Photos : Collection<Photo>
    {
        /// <summary>
        /// One watcher per folder, keyed by Photo.Path. It is shared by every photo in that folder.
        /// </summary>
        Dictionary<string, FileSystemWatcher> m_WatchedFolders = new Dictionary<string, FileSystemWatcher>();
        /// <summary>
        /// The dispatcher of the thread that made the list; watcher events are handled on it.
        /// </summary>
        Dispatcher m_Dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Event generated when the Photo list is updated
        /// </summary>
        public event EventHandler ItemsUpdated;

        /// <summary>
        /// Called when the Photo list is cleared
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            // Watchers are stopped before the map is cleared, so cleared folders raise no further
            // events.
            foreach (FileSystemWatcher watcher in m_WatchedFolders.Values)
                watcher.EnableRaisingEvents = false;
            m_WatchedFolders.Clear();
        }
        /// <summary>
        /// Called when a Photo item is added. Creates a watcher for the file so we can track changes.
        /// </summary>
        /// <param name="index">integer index location the item was inserted at</param>
        /// <param name="item">the photo the was inserted</param>
        protected override void InsertItem(int index, Photo item)
        {
            base.InsertItem(index, item);
            if (!m_WatchedFolders.ContainsKey(item.Path))
            {
                // Only *.jpg files are watched, and Changed events are not handled. Watcher events
                // arrive on a worker thread and are handed to the list's own thread, so the list,
                // the watcher map and ItemsUpdated subscribers are only reached from that thread.
                FileSystemWatcher watcher = new FileSystemWatcher(item.Path, "*.jpg");
                watcher.EnableRaisingEvents = true;
                watcher.Created += (sender, e) => m_Dispatcher.BeginInvoke(DispatcherPriority.Normal, new FileSystemEventHandler(watcher_Created), sender, e);
                watcher.Deleted += (sender, e) => m_Dispatcher.BeginInvoke(DispatcherPriority.Normal, new FileSystemEventHandler(watcher_Deleted), sender, e);
                watcher.Renamed += (sender, e) => m_Dispatcher.BeginInvoke(DispatcherPriority.Normal, new RenamedEventHandler(watcher_Renamed), sender, e);
                m_WatchedFolders.Add(item.Path, watcher);
            }
             
        }

        void watcher_Renamed(object sender, RenamedEventArgs e)
        {
            Photo photo;
            int foundIndex = -1;

            for (int index = 0; index < this.Count; index++)
            {
                photo = this.Items[index];

                // Matches on the old full path. A file renamed into .jpg from another name is not
                // in the list and is not added. ItemsUpdated is still raised.
                if (photo.FullPath == e.OldFullPath)
                {
                    foundIndex = index;
                    break;
                }
            }
            if (foundIndex >= 0)
            {
                // Replaced at the same index, so order is kept.
                this.SetItem(foundIndex, new Photo(e.FullPath));
            }
            if (ItemsUpdated != null)
                ItemsUpdated(this, new EventArgs());
        }

        void watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            Photo photo;
            int foundIndex = -1;

            for (int index = 0; index < this.Count; index++)
            {
                photo = this.Items[index];

                if (photo.FullPath == e.FullPath)
                {
                    foundIndex = index;
                    break;
                }
            }

            // Only the first photo with that path is removed.
            if (foundIndex >= 0)
                this.RemoveAt(foundIndex);

            if (ItemsUpdated != null)
                ItemsUpdated(this, new EventArgs());
        }

        void watcher_Created(object sender, FileSystemEventArgs e)
        {
            // Add runs InsertItem, which finds the folder already watched and creates no second
            // watcher. No duplicate check is made.
            this.Add(new Photo(e.FullPath));
            if (ItemsUpdated != null)
                ItemsUpdated(this, new EventArgs());
        }
    }
}
