/*
 * Keeps an in-memory cache of image dimensions keyed by data type and name, filled in the
 * background so resource listings can carry sizes without decoding images on demand. A
 * low-priority worker thread drains a blocking queue of (type, name) pairs, loads each resource
 * through the manager and stores its measured size; a watcher task queues every image-type
 * resource not yet cached. Project change notifications queue changed pictures or drop the entry
 * when the new data is empty. The lock on the cache dictionary also guards the watcher flags, and
 * Dispose ends the worker by completing the queue.
 */
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Resource.Interceptor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace org.symefen.lumos.Kernel.Resource {
	public sealed class ImageSizeCacheResourceListener: AbstractResourceInterceptor, Listener.IResourceListener, IDisposable {
		private static readonly ILumosLog log = LumosLogger.getInstance<ImageSizeCacheResourceListener>();

		private readonly Dictionary<string, Size> imageSizesCache = new Dictionary<string, Size>();
		private readonly BlockingCollection<Pair<EResourceDataType, string>> imageSizeQueue = new BlockingCollection<Pair<EResourceDataType, string>>();
		private readonly IResourceManager _manager;
		private readonly ResourceExtensionFilter filter = ResourceExtensionFilter.CreateDefault();
		/// <summary>
		/// watchRunning starts true because the constructor launches the first watcher pass.
		/// </summary>
		private bool running = true;
		private bool restartWatch = false;
		private bool watchRunning = true;

		public ImageSizeCacheResourceListener(IResourceManager manager) {
			_manager = manager;

			Thread worker = new Thread(ProcessImageSizes);
			worker.Name = "ImageSize-Thread";
			// Background so the thread does not keep the process alive.
			worker.IsBackground = true;
			worker.Priority = ThreadPriority.Lowest;
			worker.Start();

			Task.Run(() => WatchImages());
		}

		private static string CreateKey(EResourceDataType type, string name) {
			// E.g. PICTURE and "a.png" give "PICTURE#a.png", so equal names of different types get
			// separate entries.
			return type + "#" + name;
		}

		public void resourceChanged(EResourceType type, LumosResourceMetadata resource) {
			if (type != EResourceType.PROJECT) {
				return;
			}

			if (!filter.IsValid(resource.Name, EResourceDataType.PICTURE)) {
				return;
			}

			string key = CreateKey(EResourceDataType.PICTURE, resource.Name);
			LumosResource lr = resource as LumosResource;
			// Empty raw data is treated as removal; a resource that is not a LumosResource is
			// always queued for measuring.
			if (lr != null && lr.RawData.Length == 0)
			{
				lock (imageSizesCache) {
					imageSizesCache.Remove(key);
				}
			} else {
				Pair<EResourceDataType, string> pair = Pair.Create(EResourceDataType.PICTURE, resource.Name);
				// It is possible that two threads call this method in parallel though this is pretty unlikely.
				if(imageSizeQueue.Contains(pair)) {
					return;
				}

				imageSizeQueue.Add(pair);
			}
		} // resourceChanged

		public override string Name {
			get {
				return typeof(ImageSizeCacheResourceListener).Name;
			}
		} // Name

		public override bool InterceptAllResources(EResourceDataType type, IEnumerable<LumosDataMetadata> allResources, out IEnumerable<LumosDataMetadata> result) {
			result = null;

			// Only image types are annotated; other types pass through untouched, and false with a
			// null result is returned in every case.
			switch (type) {
				case EResourceDataType.ICON:
				case EResourceDataType.DEVICE_IMAGE:
				case EResourceDataType.PICTURE:
				case EResourceDataType.SYMBOL:
					lock (imageSizesCache) {
						bool unknown = false;
						foreach (LumosDataMetadata mi in allResources) {
							string key = CreateKey(type, mi.Name);
							Size value;
							if (imageSizesCache.TryGetValue(key, out value)) {
								mi.ImageSize = value;
							} else {
								unknown = true;
							}
						} // for each
						if(unknown) {
							// For the the case that the initial scanning process is already running.
							if (!watchRunning) {
								watchRunning = true;
								Task.Run(() => WatchImages());
							} else {
								restartWatch = true;
							}
						}
					}

					break;
			}

			return false;
		} // InterceptAllResources

		public void Dispose() {
			// CompleteAdding ends GetConsumingEnumerable once the queue drains, and running =
			// false then stops the outer loop.
			running = false;
			imageSizeQueue.CompleteAdding();
		}

		#region Private

		private void WatchImages() {
			EResourceDataType[] types = { 
				EResourceDataType.DEVICE_IMAGE,
				EResourceDataType.ICON,
				EResourceDataType.SYMBOL,
				EResourceDataType.PICTURE,
			};

			bool again;
			do {
				restartWatch = false;
				int ctr = 0;
				try {
					foreach (var type in types) {
						foreach (LumosDataMetadata lr in _manager.allResources(type)) {
							string key = CreateKey(type, lr.Name);
							// The lock is released before queueing so the worker can update the
							// cache meanwhile.
							lock (imageSizesCache) {
								if (imageSizesCache.ContainsKey(key)) {
									continue;
								}
							}

							Pair<EResourceDataType, string> pair = Pair.Create(type, lr.Name);
							// It is possible that two threads call this method in parallel though this is pretty unlikely.
							if (imageSizeQueue.Contains(pair)) {
								continue;
							}

							imageSizeQueue.Add(pair);
							++ctr;
						}
					}
				} catch (Exception ex) {
					// A failure ends the current pass, but the restart check below still runs.
					log.Debug("Exception when watching Images: {0}", ex.Message);
				} // try-catch
				lock (imageSizesCache) {
					// Read and cleared under the cache lock so a restart request from
					// InterceptAllResources cannot slip in after the watcher decides to stop.
					again = restartWatch;
					if (!again) {
						watchRunning = false;
					}
				}
			} while (again);
		} // WatchImages

		private void ProcessImageSizes() {
			while (running) {
				try {
					foreach (Pair<EResourceDataType, string> pair in imageSizeQueue.GetConsumingEnumerable()) {
						string key = CreateKey(pair.Left, pair.Right);
						byte[] data = _manager.loadResource(pair.Left, pair.Right);
						// Unloadable images are not cached, so a later watcher pass queues them
						// again.
						if (data == null) {
							// Silently discard
							continue;
						}

						// Process image...
						try {
							using (BinaryReader r = new BinaryReader(data.ToMS())) {
								var size = ImageTools.GetDimensions(r);
								lock (imageSizesCache) {
									imageSizesCache[key] = size;	// Discard old value, important for inplace projects.
								}
								log.Debug("ImageSize for Image {0} is {1} x {2}", pair.Right, size.Width, size.Height);
							}

						} catch (OutOfMemoryException) {
							// The image stays uncached and processing resumes after the pause.
							Thread.Sleep(5000);

						} catch (Exception ex) {
							log.Warn("Exception when processing Image({0}) Sizes: {1}", key, ex, ex.Message);
						} // try-catch
					} // for each
				} catch (Exception ex) {
					log.Warn("Exception when processing Image Sizes: {0}", ex, ex.Message);
				}

				// Reached when the consuming loop ends through completion or an exception, before
				// running is checked again.
				Thread.Sleep(5000);
			} // while
		} // ProcessImageSizes
		#endregion
	} // class ImageSizeCacheResourceListener
} // ns
