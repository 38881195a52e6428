using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Services;
using Xamarin.Essentials;

namespace Bill.Models.Prospectus.Catalogue
{
    /// <summary>
    /// Loads a leaflet's pages, downloads their images (low then high quality) one at a time into
    /// the app's data folder, tells the leaflet's page listener of each one, and keeps the date
    /// each leaflet was last read.
    /// </summary>
    public class ProspectusManager
    {
        public enum ImageQuality
        {
            LD,
            HD
        }

        /// <summary>A page's image held on the device, and its quality.</summary>
        public class PageQuality
        {
            public PageQuality(string imagePath, ImageQuality imageQuality)
            {
                ImagePath = imagePath;
                ImageQuality = imageQuality;
            }

            public string ImagePath { get; }

            public ImageQuality ImageQuality { get; }
        }

        const string ReadingHistoryKey = "ProspectusReadingHistory";

        static string RootFolder => Path.Combine(FileSystem.AppDataDirectory, "Prospectus");

        readonly object _queueLock = new object();
        readonly List<(ProspectusModel Prospectus, int PageNumber, ImageQuality Quality)> _queue = new List<(ProspectusModel, int, ImageQuality)>();
        bool _downloading;
        CancellationTokenSource _cancellation = new CancellationTokenSource();

        /// <summary>Gives the leaflet its pages and their ratio (width / height) from the server's answer.</summary>
        public void Load(ProspectusModel prospectus, ProspectusDetailsResponse response)
        {
            prospectus.PageRatio = response.PageRatio > 0 ? 1 / response.PageRatio : 1;
            prospectus.Pages = (response.Pages ?? new List<ProspectusDetailsResponse.PageDetails>())
                .OrderBy(page => page.Number)
                .Select(page => new ProspectusPage(page.Number, prospectus.PageRatio, page))
                .ToArray();
        }

        /// <summary>The best image of the page (number from 1) already on the device, or null.</summary>
        public Task<PageQuality> GetBestProspectusPageQuality(ProspectusModel prospectus, int pageNumber)
        {
            foreach (var quality in new[] { ImageQuality.HD, ImageQuality.LD })
            {
                var path = PagePath(prospectus, pageNumber, quality);
                if (File.Exists(path))
                {
                    prospectus.Pages[pageNumber - 1].CurrentImageQuality = quality;
                    return Task.FromResult(new PageQuality(path, quality));
                }
            }
            return Task.FromResult<PageQuality>(null);
        }

        /// <summary>
        /// Queues the page's images in the given qualities (each once) behind those already asked
        /// for; the leaflet's listener hears of each as it is saved.
        /// </summary>
        public Task EnqueueDownloadAsync(ProspectusModel prospectus, int pageNumber, params ImageQuality[] qualities)
        {
            CancellationToken cancellationToken;
            lock (_queueLock)
            {
                foreach (var quality in qualities)
                {
                    if (!_queue.Contains((prospectus, pageNumber, quality)))
                        _queue.Add((prospectus, pageNumber, quality));
                }
                if (_downloading)
                    return Task.CompletedTask;
                _downloading = true;
                cancellationToken = _cancellation.Token;
            }
            Task.Run(() => DownloadQueueAsync(cancellationToken));
            return Task.CompletedTask;
        }

        /// <summary>Drops the queued downloads and abandons the one under way.</summary>
        public void StopDownloading()
        {
            lock (_queueLock)
            {
                _queue.Clear();
                _cancellation.Cancel();
                _cancellation = new CancellationTokenSource();
            }
        }

        /// <summary>Deletes the page images saved for this leaflet.</summary>
        public Task DeleteData(ProspectusModel prospectus)
        {
            return Task.Run(() =>
            {
                var folder = Path.Combine(RootFolder, prospectus.UniqueKey);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            });
        }

        /// <summary>Notes that the leaflet was read now.</summary>
        public async Task UpdateReadingHistory(string uniqueKey)
        {
            var history = await CacheService.Current.GetDataIfExistAsync<Dictionary<string, DateTime>>(ReadingHistoryKey)
                          ?? new Dictionary<string, DateTime>();
            history[uniqueKey] = DateTime.Now;
            await CacheService.Current.AddDataAsync(ReadingHistoryKey, history);
        }

        async Task DownloadQueueAsync(CancellationToken cancellationToken)
        {
            while (true)
            {
                (ProspectusModel Prospectus, int PageNumber, ImageQuality Quality) next;
                lock (_queueLock)
                {
                    if (_queue.Count == 0 || cancellationToken.IsCancellationRequested)
                    {
                        _downloading = false;
                        return;
                    }
                    next = _queue[0];
                    _queue.RemoveAt(0);
                }

                try
                {
                    await DownloadAsync(next.Prospectus, next.PageNumber, next.Quality, cancellationToken);
                }
                catch (Exception e) when (!cancellationToken.IsCancellationRequested)
                {
                    Logger.WriteLog(e);
                }
                catch (Exception)
                {
                }
            }
        }

        static async Task DownloadAsync(ProspectusModel prospectus, int pageNumber, ImageQuality quality, CancellationToken cancellationToken)
        {
            var page = prospectus.Pages[pageNumber - 1];
            var path = PagePath(prospectus, pageNumber, quality);
            if (!File.Exists(path))
            {
                var image = await HttpService.HttpClient.GetByteArrayAsync(quality == ImageQuality.HD ? page.ImageHD : page.ImageLD, cancellationToken);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                await File.WriteAllBytesAsync(path, image, CancellationToken.None);
            }

            // The listener takes the page's index; once it has shown the high quality image, the
            // page is marked so that a later low quality one does not replace it.
            prospectus.PageListener?.PageDownloaded(pageNumber - 1, path, quality == ImageQuality.HD);
            if (quality == ImageQuality.HD)
                page.CurrentImageQuality = ImageQuality.HD;
        }

        static string PagePath(ProspectusModel prospectus, int pageNumber, ImageQuality quality) =>
            Path.Combine(RootFolder, prospectus.UniqueKey, $"{pageNumber}_{quality}");
    }
}
