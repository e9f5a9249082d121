using System;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using PhotoGallery;
using Xunit;

namespace ApkHelper.Tests
{
    public class PhotoGalleryTests
    {
        [Fact]
        public void WatchedFolder_NewPhotoIsAddedOnTheListsOwnThread()
        {
            using (var p = new TempProject().Write("a.jpg", "a"))
            {
                Photos photos = new Photos();
                photos.Add(new Photo(p.Dir + "a.jpg"));
                int updatedOn = -1;
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                DispatcherFrame frame = new DispatcherFrame();
                Action stop = () => frame.Continue = false;
                photos.ItemsUpdated += (s, e) => { updatedOn = Thread.CurrentThread.ManagedThreadId; dispatcher.BeginInvoke(DispatcherPriority.Normal, stop); };
                using (new Timer(_ => dispatcher.BeginInvoke(DispatcherPriority.Normal, stop), null, 5000, Timeout.Infinite))
                {
                    File.WriteAllText(p.Dir + "b.jpg", "b");
                    Dispatcher.PushFrame(frame);
                }
                Assert.Equal(Thread.CurrentThread.ManagedThreadId, updatedOn);
                Assert.Equal(2, photos.Count);
                photos.Clear();
            }
        }
    }
}
