/*
 * Keeps service responses in persistent storage as two blobs per ServiceDescriptor, a data blob
 * and a CRC record, and remembers the last item read in memory. GetOrFetchAsync serves stored data
 * while a non-invalidated CRC record exists, and otherwise calls FetchAsync. FetchAsync issues a
 * GET or POST and stores the reply through InsertAsync only when its timestamp or CRC differs from
 * the request payload; otherwise it reads back through Get. Writes replace the memory entry only
 * when it already holds the same descriptor and type, and they announce the descriptor on the
 * MvvmLight default Messenger.
 */
using Bill.Core;
using Bill.Models.Services;
using Bill.Services.Http;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Bill.Services.CRCCacheService))]

namespace Bill.Services
{
    /// <summary>
    /// Registered with the Xamarin.Forms DependencyService by the assembly attribute above, so
    /// callers resolving it through DependencyService.Get share one instance and its memory entry.
    /// </summary>
    public class CRCCacheService
    {

        /// <summary>
        /// Single-slot memory cache holding the descriptor last read from storage and its
        /// deserialized data; it is null until the first successful Get.
        /// </summary>
        private KeyValuePair<ServiceDescriptor, object>? _lastData = null;

        public void ClearMemoryCache()
        {
            // Stores a default pair rather than null; its value is null, so the "is T" test in Get
            // fails and the next read goes to storage.
            _lastData = new KeyValuePair<ServiceDescriptor, object>();
        }

        public async Task<T> Get<T>(ServiceDescriptor descriptor, CancellationToken? cancellationToken = null, bool useLastInMemoryData = true) where T : class
        {
            // A memory hit needs the same descriptor, compared with ==, and a value of the
            // requested type; a value held as another type for this descriptor falls through to
            // storage.
            if (useLastInMemoryData && _lastData?.Key == descriptor && _lastData.Value.Value is T)
            {
                try
                {
                    return (T)_lastData.Value.Value;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            var crcInfo = await CacheService.Current.GetDataIfExistAsync<CRCInfo>(descriptor.CrcBlobName);
            T cacheData = null;
            // Data is read only under a CRC record not marked invalidated; a missing record means
            // nothing counts as cached.
            if (crcInfo != null && !crcInfo.invalidated)
            {
                cacheData = await CacheService.Current.GetDataIfExistAsync<T>(descriptor.DataBlobName);
            }

            if (cacheData != null)
            {
                _lastData = new KeyValuePair<ServiceDescriptor, object>(descriptor, cacheData);
            }
            else if (crcInfo != null)
            {
                // A CRC record without readable data is removed, so IsInvalidated then reports
                // true and GetOrFetchAsync fetches next time.
                await CacheService.Current.DeleteDataAsync(descriptor.CrcBlobName);
            }

            // Cancellation is checked only after the storage work, so a canceled call may already
            // have updated _lastData or deleted the CRC record before returning null.
            if (cancellationToken.HasValue && cancellationToken.Value.IsCancellationRequested)
            {
                Logger.WriteLog($"<!> **OPERATION CANCELED url: {descriptor} ** ");
                return null;
            }

            return cacheData;
        }

        public async Task<T> GetOrFetchAsync<T>(ServiceDescriptor descriptor, CancellationToken cancellationToken, bool forceUpdate = false, bool throwsServerOnException = false) where T : class
        {
            // forceUpdate skips the CRC lookup, taking the else branch straight to a fetch with
            // forceUpdate still true.
            var crcInfo = forceUpdate ? null : await CacheService.Current.GetDataIfExistAsync<CRCInfo>(descriptor.CrcBlobName);

            if (!forceUpdate && (crcInfo != null && !crcInfo.invalidated))
            {
                try
                {
                    // throwOnError makes read failures throw, and a null result is turned into an
                    // exception too, so both reach the catch and fall back to a forced fetch.
                    var cacheData = await CacheService.Current.GetDataIfExistAsync<T>(descriptor.DataBlobName, throwOnError: true);
                    if (cacheData == null)
                        throw new InvalidOperationException();

                    // Here a cancellation is only logged; the stored data is still returned.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        Logger.WriteLog($"<!> **OPERATION CANCELED url: {descriptor} ** ");
                    }

                    return cacheData;
                }
                catch (Exception)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        Logger.WriteLog($"<!> **OPERATION CANCELED url: {descriptor} ** ");
                        return null;
                    }

                    // The retry passes forceUpdate true, so FetchAsync zeroes the payload CRC and
                    // compares the response against 0.
                    return await FetchAsync<T>(descriptor, cancellationToken, true, throwsServerOnException);
                }
            }
            else
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    Logger.WriteLog($"<!> **OPERATION CANCELED url: {descriptor} ** ");
                    return null;
                }

                return await FetchAsync<T>(descriptor, cancellationToken, forceUpdate, throwsServerOnException);
            }
        }

        /// <summary>
        /// Writes the data blob first, then a fresh CRC record with invalidated false; the memory
        /// entry is replaced only when it already holds this descriptor with a T value.
        /// </summary>
        public async Task InsertAsync<T>(ServiceDescriptor descriptor, long crc, T data, long? lastModificationDateTick = null)
        {
            await CacheService.Current.AddDataAsync(descriptor.DataBlobName, data);
            await InsertCRCWithoutDataAsync(descriptor, crc, lastModificationDateTick);

            if (_lastData?.Key == descriptor && _lastData.Value.Value is T)
            {
                _lastData = new KeyValuePair<ServiceDescriptor, object>(descriptor, data);
            }

            Logger.WriteLog("*******");
            Logger.WriteLog($"*******Data with CRC persisted for : {descriptor.DataBlobName}");
            Logger.WriteLog($"*******Data with CRC persisted : {data}");
            Logger.WriteLog("*******");
            // The descriptor itself is the message, so subscribers registered for
            // ServiceDescriptor learn which entry changed.
            Messenger.Default.Send(descriptor);
        }

        public async Task InsertCRCWithoutDataAsync(ServiceDescriptor descriptor, long crc, long? lastModificationDateTick = null)
        {
            var crcData = new CRCInfo()
            {
                crc = crc,
                invalidated = false,
                DataTimeStamp = lastModificationDateTick
            };

            await CacheService.Current.AddDataAsync(descriptor.CrcBlobName, crcData);
        }

        /// <summary>
        /// Replaces only the data blob; an existing CRC record keeps its crc and timestamp, and
        /// without one Get and GetOrFetchAsync will not read this data.
        /// </summary>
        public async Task InsertWithoutCRCAsync<T>(ServiceDescriptor descriptor, T data)
        {
            await CacheService.Current.AddDataAsync(descriptor.DataBlobName, data);

            if (_lastData?.Key == descriptor && _lastData.Value.Value is T)
            {
                _lastData = new KeyValuePair<ServiceDescriptor, object>(descriptor, data);
            }

            Logger.WriteLog("*******");
            Logger.WriteLog($"*******Data updated for : {descriptor.DataBlobName}");
            Logger.WriteLog($"*******Data updated : {data}");
            Logger.WriteLog("*******");
            Messenger.Default.Send(descriptor);
        }

        public async Task ResetAsync(ServiceDescriptor descriptor)
        {
            var crcInfo = await CacheService.Current.GetDataIfExistAsync<CRCInfo>(descriptor.CrcBlobName);
            if (crcInfo != null)
            {
                // Only crc becomes 0; invalidated and DataTimeStamp are kept, so the stored data
                // still counts as cached, while the memory entry for this descriptor is dropped.
                crcInfo.crc = 0;
                if (_lastData?.Key == descriptor)
                {
                    _lastData = null;
                }
                await CacheService.Current.AddDataAsync(descriptor.CrcBlobName, crcInfo);
            }
        }

        public async Task<CRCInfo> GetCRCInfoAsync(ServiceDescriptor descriptor)
        {
            // A missing record yields a new CRCInfo with crc 0, invalidated false and no
            // timestamp, never null.
            return await CacheService.Current.GetDataIfExistAsync<CRCInfo>(descriptor.CrcBlobName) ?? new CRCInfo();
        }

        public async Task<bool> IsInvalidated(ServiceDescriptor descriptor)
        {
            var crcInfo = await CacheService.Current.GetDataIfExistAsync<CRCInfo>(descriptor.CrcBlobName);
            // No record counts as invalidated, the same rule GetOrFetchAsync uses to decide on
            // fetching.
            return crcInfo == null || crcInfo.invalidated;
        }

        /// <summary>
        /// Deletes both blobs but leaves _lastData as it is, so Get with useLastInMemoryData can
        /// still return the earlier object.
        /// </summary>
        public async Task DeleteAsync(ServiceDescriptor descriptor)
        {
            await CacheService.Current.DeleteDataAsync(descriptor.CrcBlobName);
            await CacheService.Current.DeleteDataAsync(descriptor.DataBlobName);
        }


        public async Task<T> FetchAsync<T>(ServiceDescriptor descriptor, CancellationToken cancellationToken,
            bool forceUpdate = false, bool throwsOnServerException = false) where T : class
        {
            string url = await descriptor.GetRequestUrl();
            // A null URL from the descriptor means no request is sent and storage is not touched.
            if (url == null)
                return null;

            GenericPayload payload = await descriptor.GetRequestPayload();
            if (cancellationToken.IsCancellationRequested)
            {
                Logger.WriteLog($"<!> **OPERATION CANCELED url: {url} ** ");
                return null;
            }

            // Zeroing the CRC makes the comparison below run against 0, so any nonzero response
            // CRC counts as new.
            if (forceUpdate && payload != null)
            {
                payload.CRC = 0;
            }

            // No payload means a GET on the URL; otherwise a POST built from the descriptor and
            // payload.
            GenericResponseWithCRC<T> response =
                (payload == null)
                    ? await DependencyService.Get<HttpService>().Get<GenericResponseWithCRC<T>>(url, throwsOnServerException, cancellationToken: cancellationToken)
                    : await DependencyService.Get<HttpService>().Post<GenericResponseWithCRC<T>>(descriptor, payload, null, throwsOnServerException, cancellationToken: cancellationToken);

            if (response != null && response.IsSuccessfull())
            {
                // With a response timestamp, data is new when it is later than the payload's, or
                // than 0 when absent: 500 against 400 is new, 400 against 400 is not. Without one,
                // any CRC differing from the payload CRC counts, and a null payload always
                // compares unequal.
                if (response.DataTimeStamp.HasValue
                    ? response.DataTimeStamp.Value > (payload?.DataTimeStamp).GetValueOrDefault()
                    : response.CRC != payload?.CRC)
                {
                    // A changed response with null Data is not stored, and null is returned.
                    if (response.Data != null)
                    {
                        await InsertAsync(descriptor, response.CRC, response.Data, response.DataTimeStamp);
                    }

                    if (cancellationToken.IsCancellationRequested)
                    {
                        Logger.WriteLog($"<!> **OPERATION CANCELED url: {descriptor} ** ");
                        return null;
                    }

                    return response.Data;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    Logger.WriteLog($"<!> **OPERATION CANCELED url: {descriptor} ** ");
                    return null;
                }

                // Unchanged data is served from memory or storage through Get, which receives no
                // cancellation token.
                return await Get<T>(descriptor, useLastInMemoryData: true);
            }
            else
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    Logger.WriteLog($"<!> **OPERATION CANCELED url: {descriptor} ** ");
                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Stored under CrcBlobName; crc and DataTimeStamp come from the server response, and
        /// InsertCRCWithoutDataAsync always writes invalidated as false.
        /// </summary>
        public class CRCInfo
        {
            public long crc { get; set; }

            [Obsolete("DO NOT Invalidate Data, delete It!")]
            public bool invalidated { get; set; }

            public long? DataTimeStamp { get; set; }
        }
    }
}
