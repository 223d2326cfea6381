/*
 * Serves reduced-size copies of picture resources under names that begin with "Thumbnail:", and
 * keeps them in an in-memory cache keyed by the picture's own name. As a resource interceptor it
 * answers exists and load requests for such names by stripping the prefix and asking the manager
 * about the real picture. A load that misses the cache builds the thumbnail on the calling thread.
 * As a resource listener it drops cache entries for emptied project pictures and queues changed
 * ones. One low-priority background thread, started by the constructor, drains that queue and
 * rebuilds each thumbnail, with the cache locked on the dictionary itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using org.symefen.lumos.Kernel.Resource.Interceptor;
using org.symefen.lumos.Kernel.Resource.Listener;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Resource
{
    public class ThumbnailResourceInterceptorAndListener : AbstractResourceInterceptor, IResourceListener, IDisposable
    {
        private static readonly string THUMBNAIL_PREFIX = "Thumbnail:";

        private static readonly ILumosLog log = LumosLogger.getInstance<ThumbnailResourceInterceptorAndListener>();
        private readonly IResourceManager _manager;
        private Task watchTask;

        /// <summary>
        /// Keyed by the picture name without the prefix. Each value is either PNG bytes of a shrunk
        /// image or the original bytes. Every access locks this dictionary because the generator
        /// thread and interceptor callers use it at the same time.
        /// </summary>
        private readonly Dictionary<string, byte[]> thumbnailCache = new Dictionary<string, byte[]>();
        private readonly BlockingCollection<string> thumbnailQueue = new BlockingCollection<string>();
        private bool restartWatch = false;
        private static readonly ResourceExtensionFilter filter = ResourceExtensionFilter.CreateDefault();

        public ThumbnailResourceInterceptorAndListener(IResourceManager manager)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");
            _manager = manager;
            {
                for (int i = 0; i < 1; i++)
                {
                    Thread t = new Thread(ThumbnailThreadRun);
                    t.Name = "Thumbnail-Generator-" + i;
                    t.Priority = ThreadPriority.Lowest;
                    t.IsBackground = true;
                    t.Start("Thumbnail-Generator-" + i);
                }
            }

        }

        public override string Name => typeof(ThumbnailResourceInterceptorAndListener).Name;

        private bool IsDisposed { get; set; }

        /// <summary>
        /// Returning true claims the request. For a prefixed picture name, the answer comes from
        /// the manager's check on the real name, not from managersResult. Any other name or data
        /// type returns false and leaves result false.
        /// </summary>
        public override bool InterceptExistsResource(EResourceDataType type, string name, bool managersResult, out bool result)
        {
            result = false;
            if (!name.StartsWith(THUMBNAIL_PREFIX)) return false;
            if (type != EResourceDataType.PICTURE) return false;
            var realname = name.Substring(THUMBNAIL_PREFIX.Length);
            result = _manager.existsResource(type, realname);
            return true;
        }
        public override bool InterceptLoadResource(EResourceDataType type, string name, byte[] managerData, out byte[] data)
        {
            data = null;
            if (!name.StartsWith(THUMBNAIL_PREFIX)) return false;
            if (type != EResourceDataType.PICTURE) return false;
            var realname = name.Substring(THUMBNAIL_PREFIX.Length);
            // The lock covers only the lookup and building a missing thumbnail happens outside it,
            // so slow decoding blocks no other thread. Two threads may then build the same
            // thumbnail, and the last write stays.
            lock (thumbnailCache)
            {
                if (thumbnailCache.TryGetValue(realname, out data))
                    return true;
                data = null;
            }

            // A miss is built synchronously and counts as handled only when a thumbnail came out,
            // so a missing or unreadable picture falls back to the manager.
            data = CreateThumbnailFor(realname);
            return data != null;
        }

        /// <summary>
        /// Only project pictures passing the default extension filter matter. A LumosResource with
        /// zero-length RawData is treated as removed and its entry is dropped at once. Anything
        /// else is queued, so the rebuild happens later on the generator thread.
        /// </summary>
        public void resourceChanged(EResourceType type, LumosResourceMetadata resource)
        {
            if (type != EResourceType.PROJECT) return;
            if (!filter.IsValid(resource.Name, EResourceDataType.PICTURE)) return;
            if (resource is LumosResource && ((LumosResource)resource).RawData.Length == 0)
            {
                lock (thumbnailCache)
                {
                    thumbnailCache.Remove(resource.Name);
                }
            }
            else
                thumbnailQueue.Add(resource.Name);
        }

        /// <summary>
        /// Completing the queue lets the generator thread finish the names already queued and then
        /// stop. After this, BlockingCollection.Add throws InvalidOperationException, so no further
        /// names may be queued.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
            thumbnailQueue.CompleteAdding();
        }

        private void WatchPictures()
        {
            do
            {
                restartWatch = false;
                int count = 0;
                try
                {
                    foreach (var meta in _manager.allResources(EResourceDataType.PICTURE))
                    {
                        lock (thumbnailCache)
                        {
                            if (thumbnailCache.ContainsKey(meta.Name))
                            {
                                continue;
                            }
                        }
                        thumbnailQueue.Add(meta.Name);
                        count++;
                    }
                }

                catch (Exception e)
                {
                    log.Debug("Exception when watching Images: {0}", e.Message);
                }
            } while (restartWatch);
        }

        private void ThumbnailThreadRun(object threadId)
        {
            int restartCount = 0;
            while (true) //Try run task 10 times then exit
            {
                try
                {
                    if (!IsDisposed)
                    {
                        log.Debug("{0} started.", threadId);
                        // GetConsumingEnumerable blocks while the queue is empty and ends only
                        // once adding is completed and the queue has drained; that normal end
                        // reaches the break below.
                        foreach (var imageName in thumbnailQueue.GetConsumingEnumerable())
                        {
                            try
                            {
                                var res = CreateThumbnailFor(imageName);
                                if (res != null)
                                    log.Debug("{1}: Created Thumbnail for Image {0}", imageName, threadId);
                                else
                                    log.Debug("{1}: Deleted Thumbnail for Image {0}", imageName, threadId);

                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Warn("Restart ThumbnailThreadRun!", e);
                    // restartCount starts at 0, so the first nine unexpected exceptions loop back
                    // and re-enter the queue, and the tenth falls through to the break. A restart
                    // after Dispose skips the queue and exits.
                    if (++restartCount < 10) // restart is necessary if any unexpected exception occurs
                        continue;
                    log.Error("ThumbnailThreadRun had 10 Exceptions, something is wrong, the Thread will exit now!");
                }

                break;
            }
            log.Debug("{0} stopped.", threadId);
        }

        private byte[] CreateThumbnailFor(string name)
        {
            var data = _manager.loadResource(EResourceDataType.PICTURE, name);
            // A missing picture also removes its cache entry and yields null, which the generator
            // loop logs as a deletion; a decode failure returns null but leaves any older entry in
            // place.
            if (data == null)
            {
                lock (thumbnailCache)
                {
                    thumbnailCache.Remove(name);
                }
                return null;
            }
            try
            {
                using (var image = Image.FromStream(data.ToMS()))
                {
                    // A picture within 128x128, such as 64x64, is cached as its original bytes; a
                    // larger one, such as 1920x1080, is resized to fit 128x128 and re-encoded as
                    // PNG.
                    if (image.Width > 128 || image.Height > 128)
                    {
                        using (var ms = new MemoryStream())
                        {
                            using (var thumbnail = image.Resize(128, 128, InterpolationMode.HighQualityBicubic, true))
                                thumbnail.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            data = ms.ToArray();
                        }
                    }
                    lock (thumbnailCache)
                    {
                        thumbnailCache[name] = data;
                    }
                    return data;
                }
            }
            catch
            {
                return null; // invalid image format
            }
        }
    }
}
