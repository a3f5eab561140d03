/*
 * Serves photo files and bytes from per-source local directories. A missing file is downloaded
 * through the API service and cached in the same directory before it is returned. ImageUrlType
 * selects both the directory and the download call; GetPhotoData also accepts Absolute, which the
 * API service fetches straight from a URL. New photos are written under random GUID .jpg names,
 * and those placed in the user directory are registered with the image sync service. Results come
 * back as ServiceResult values: most paths turn exceptions into failures but let
 * OperationCanceledException through.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using PelraRio.Common.Extensions;
using PelraRio.Common.ServiceDefinition;
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;
using MvvmCross;
using System.Linq;
using System.Threading;
using Nito.AsyncEx;

namespace PelraRio.Common.Services.Media
{
  using Api;
  using Sync;
  using Models.Enums;

  public class MediaService
  {
    private class MediaServiceException : Exception
    {
      public MediaServiceException(string message) : base(message) { }
    }

    /// <summary>
    /// Both services are resolved as field initializers, so constructing MediaService needs both
    /// registered in the MvvmCross container.
    /// </summary>
    readonly ImageSyncService _imageSyncService = Mvx.IoCProvider.Resolve<ImageSyncService>();
    readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();

    /// <summary>
    /// One lock per instance, so only one stream delegate fetches at a time, whatever file each one
    /// asks for.
    /// </summary>
    readonly AsyncLock _photoStreamLock = new AsyncLock();
    /// <summary>
    /// Returns a delegate; nothing is fetched until it is invoked with a token. The lock is
    /// released once the FileStream is returned, and the caller owns and disposes that stream.
    /// </summary>
    public Func<CancellationToken, Task<Stream>> GetPhotoStream(
      ImageUrlType urlType,
      string filename, string ownerId = null) => async (token) =>
      {
        using (await _photoStreamLock.LockAsync(token))
        {
          // Checked again after the lock is won, since the wait may end just as cancellation is
          // requested.
          token.ThrowIfCancellationRequested();

          var fetchResult = await FetchFile(urlType, filename, ownerId, token);
          // MediaServiceException is private, so callers can only catch it as Exception.
          if (fetchResult.Failure)
            throw new MediaServiceException(fetchResult.FailureMessage);
          // Payload is the local path string here; Any() fails on an empty string.
          if (fetchResult.Payload is null || !fetchResult.Payload.Any())
            throw new MediaServiceException("Payload was null or empty");

          return new FileStream(fetchResult.Payload, FileMode.Open);
        }
      };

    /// <summary>
    /// Returns a local file path rather than bytes. For example, User with "a.jpg" becomes the user
    /// data path joined with "a.jpg", and if that file exists it is returned without any network
    /// call. FetchFile catches nothing, so a null or malformed ownerId for OtherUser throws from
    /// the Guid constructor.
    /// </summary>
    private async Task<ServiceResult<string>> FetchFile(ImageUrlType urlType, string filename, string ownerId = null, CancellationToken cancelToken = default)
    {
      if (string.IsNullOrWhiteSpace(filename))
        return ServiceResult<string>.IsFailure("filename cannot be null or empty.");

      // Both Zaldevan types share one directory, so a cached file with a given name is served for
      // either type.
      var photoPath = urlType switch
      {
        ImageUrlType.Zaldevan => System.IO.Path.Combine(FileManager.GetAnglrDataPath(), filename),
        ImageUrlType.ZaldevanBodyOfWater => System.IO.Path.Combine(FileManager.GetAnglrDataPath(), filename),
        ImageUrlType.OtherUser => System.IO.Path.Combine(FileManager.GetOtherUserDataPath(ownerId), filename),
        ImageUrlType.User => System.IO.Path.Combine(FileManager.GetUserDataPath(), filename),
        _ => null
      };

      // Types with no local directory, such as Absolute, stop here.
      if (photoPath is null)
        return ServiceResult<string>.IsFailure($"Unsupported ImageUrlType {urlType}");

      if (File.Exists(photoPath))
        return ServiceResult<string>.IsSuccess(photoPath);

      var downloadResult = urlType switch
      {
        ImageUrlType.Zaldevan => await _apiService.DownloadZaldevanMediaFile(filename, ZaldevanMediaType.Main, cancelToken),
        ImageUrlType.ZaldevanBodyOfWater => await _apiService.DownloadZaldevanMediaFile(filename, ZaldevanMediaType.BodyOfWater, cancelToken),
        ImageUrlType.OtherUser => await _apiService.DownloadThirdPartyMediaFile(new System.Guid(ownerId), filename, cancelToken),
        ImageUrlType.User => await _apiService.DownloadUserMediaFile(filename, cancelToken),
        _ => null
      };

      // Any result that is not Success, null included, becomes a failure carrying its message.
      if (downloadResult?.Success != true)
        return ServiceResult<string>.IsFailure(downloadResult?.FailureMessage);

      // The download is written to the cache path before success is reported, so later calls find
      // it locally.
      await WriteAllBytesAsync(photoPath, downloadResult.Payload);
      return ServiceResult<string>.IsSuccess(photoPath);
    }

    /// <summary>
    /// Zaldevan reads use the Main media type, and ZaldevanBodyOfWater falls to the unsupported
    /// branch here. Absolute passes filename to the API as a URL.
    /// </summary>
    public async Task<ServiceResult<byte[]>> GetPhotoData(ImageUrlType urlType, string filename, string ownerId = null, CancellationToken cancelToken = default)
    {
      if (string.IsNullOrWhiteSpace(filename))
        return ServiceResult<byte[]>.IsFailure("filename cannot be null or empty.");

      return urlType switch
      {
        ImageUrlType.Zaldevan => await GetAnglrPhotoData(filename, cancelToken: cancelToken).ConfigureAwait(false),
        ImageUrlType.User => await GetUserPhotoData(filename, cancelToken).ConfigureAwait(false),
        ImageUrlType.Absolute => await _apiService.GetImageDataForUrl(filename, cancelToken).ConfigureAwait(false),
        ImageUrlType.OtherUser => await GetOtherUserPhotoData(filename, ownerId, cancelToken).ConfigureAwait(false),
        _ => ServiceResult<byte[]>.IsFailure($"Unsupported ImageUrlType {urlType}")
      };
    }

    /// <summary>
    /// On a cache miss it downloads and writes the file, then reads it back through the synchronous
    /// directory reader. A failed download result is returned unchanged.
    /// </summary>
    public async Task<ServiceResult<byte[]>> GetUserPhotoData(string filename, CancellationToken cancelToken = default)
    {
      if (string.IsNullOrWhiteSpace(filename))
        return ServiceResult<byte[]>.IsFailure("filename cannot be null or empty");

      try
      {
        var photoPath = System.IO.Path.Combine(FileManager.GetUserDataPath(), filename);

        if (!File.Exists(photoPath))
        {
          var downloadResult = await _apiService.DownloadUserMediaFile(filename, cancelToken).ConfigureAwait(false);

          if (downloadResult.Failure)
            return downloadResult;

          await WriteAllBytesAsync(photoPath, downloadResult.Payload);
        }

        // This overload does its own catching: it logs any error and returns a generic failure.
        return GetPhotoData(FileManager.GetUserDataPath(), filename);
      }
      catch (Exception e) when (e is not OperationCanceledException)
      {
        // The filter lets cancellation propagate; every other exception becomes a failure holding
        // its message.
        return ServiceResult<byte[]>.IsFailure(e.Message);
      }
    }

    /// <summary>
    /// Returns the path to a friend's photo, downloading it into the friend's directory when it is
    /// absent.
    /// </summary>
    public async Task<ServiceResult<string>> GetOtherUserPhotoPath(string filename, string friendId, CancellationToken cancelToken = default)
    {
      if (string.IsNullOrWhiteSpace(filename))
        return ServiceResult<string>.IsFailure("filename cannot be null or empty");

      try
      {
        var photoPath = System.IO.Path.Combine(FileManager.GetOtherUserDataPath(friendId), filename);

        if (File.Exists(photoPath))
        {
          // The whole file is read only to prove it is readable; the bytes are discarded.
          var data = await ReadAllBytesAsync(photoPath, cancelToken).ConfigureAwait(false);

          if (data is null)
          {
            return ServiceResult<string>.IsFailure($"Failed to read {photoPath}");
          }

          return ServiceResult<string>.IsSuccess(photoPath);
        }

        var downloadResult = await _apiService.DownloadThirdPartyMediaFile(new Guid(friendId), filename, cancelToken).ConfigureAwait(false);

        if (downloadResult.Success)
        {
          await WriteAllBytesAsync(photoPath, downloadResult.Payload, cancelToken);
        }

        return ServiceResult<string>.IsSuccess(photoPath);
      }
      catch (Exception e) when (e is not OperationCanceledException)
      {
        return ServiceResult<string>.IsFailure(e.Message);
      }
    }

    public async Task<ServiceResult<byte[]>> GetOtherUserPhotoData(string filename, string friendId, CancellationToken cancelToken = default)
    {
      if (string.IsNullOrWhiteSpace(filename))
        return ServiceResult<byte[]>.IsFailure("filename cannot be null or empty");

      try
      {
        var photoPath = System.IO.Path.Combine(FileManager.GetOtherUserDataPath(friendId), filename);
        // When the friend's copy is missing and friendId is the signed-in user, the user's own
        // directory is used instead. A download that follows is then cached there too.
        if (!File.Exists(photoPath) && friendId == LoginManager.UserId)
        {
          photoPath = System.IO.Path.Combine(FileManager.GetUserDataPath(), filename);
        }

        if (File.Exists(photoPath))
        {
          var data = await ReadAllBytesAsync(photoPath, cancelToken).ConfigureAwait(false);

          if (data is null)
          {
            return ServiceResult<byte[]>.IsFailure($"Failed to read {photoPath}");
          }

          return ServiceResult<byte[]>.IsSuccess(data);
        }

        // The downloaded bytes are returned directly rather than reread from disk.
        var downloadResult = await _apiService.DownloadThirdPartyMediaFile(new Guid(friendId), filename, cancelToken).ConfigureAwait(false);

        if (downloadResult.Success)
        {
          await WriteAllBytesAsync(photoPath, downloadResult.Payload, cancelToken);
        }

        return downloadResult;
      }
      catch (Exception e) when (e is not OperationCanceledException)
      {
        return ServiceResult<byte[]>.IsFailure(e.Message);
      }
    }

    /// <summary>
    /// Delegates to FetchFile, so downloads use the Main media type.
    /// </summary>
    public async Task<ServiceResult<string>> GetAnglrPhotoPath(string filename, CancellationToken cancelToken = default)
    {
      if (string.IsNullOrWhiteSpace(filename))
        return ServiceResult<string>.IsFailure("filename cannot be null");

      return await FetchFile(ImageUrlType.Zaldevan, filename, null, cancelToken);
    }

    /// <summary>
    /// anglrMediaType only picks the download; every media type is cached at the same path for a
    /// given fileName.
    /// </summary>
    public async Task<ServiceResult<byte[]>> GetAnglrPhotoData(string fileName, ZaldevanMediaType anglrMediaType = ZaldevanMediaType.Main, CancellationToken cancelToken = default)
    {
      if (string.IsNullOrWhiteSpace(fileName))
        return ServiceResult<byte[]>.IsFailure("fileName cannot be null");

      try
      {
        var photoPath = System.IO.Path.Combine(FileManager.GetAnglrDataPath(), fileName);
        if (File.Exists(photoPath))
        {
          var data = await ReadAllBytesAsync(photoPath, cancelToken).ConfigureAwait(false);

          if (data is null)
          {
            return ServiceResult<byte[]>.IsFailure($"Failed to read {photoPath}");
          }

          return ServiceResult<byte[]>.IsSuccess(data);
        }

        var downloadResult = await _apiService.DownloadZaldevanMediaFile(fileName, anglrMediaType, cancelToken).ConfigureAwait(false);

        if (downloadResult.Success)
        {
          await WriteAllBytesAsync(photoPath, downloadResult.Payload);
        }

        return downloadResult;
      }
      catch (Exception e) when (e is not OperationCanceledException)
      {
        return ServiceResult<byte[]>.IsFailure(e.Message);
      }
    }

    /// <summary>
    /// These three read synchronously from their directory and never download.
    /// </summary>
    public ServiceResult<byte[]> GetTempPhotoData(string fileName)
    {
      return GetPhotoData(FileManager.GetTempDataPath(), fileName);
    }

    /// <summary>
    /// A call with only a filename binds here rather than to the async overload, because C# prefers
    /// the candidate with no omitted optional parameters.
    /// </summary>
    public ServiceResult<byte[]> GetUserPhotoData(string fileName)
    {
      return GetPhotoData(FileManager.GetUserDataPath(), fileName);
    }

    public ServiceResult<byte[]> GetThirdPartyPhotoData(string fileName)
    {
      return GetPhotoData(FileManager.GetThirdPartyDataPath(), fileName);
    }

    /// <summary>
    /// Any exception, including a missing file, is logged and becomes the single message "Failed
    /// find photo"; the original detail survives only in the log.
    /// </summary>
    ServiceResult<byte[]> GetPhotoData(string sourceDirectory, string fileName)
    {
      if (string.IsNullOrWhiteSpace(fileName))
        return ServiceResult<byte[]>.IsFailure("filename cannot be empty or null");

      try
      {
        var photoPath = System.IO.Path.Combine(sourceDirectory, fileName);

        var bytes = File.ReadAllBytes(photoPath);

        if (bytes != null)
          return ServiceResult<byte[]>.IsSuccess(bytes);

        return ServiceResult<byte[]>.IsFailure("couldn't read photo data");
      }
      catch (Exception e)
      {
        string message = "Failed find photo";
        LoggingService.LogException(e, message, null);
        return ServiceResult<byte[]>.IsFailure(message);
      }
    }

    /// <summary>
    /// The file is written before the sync registration; Guid.Parse throws if LoginManager.UserId
    /// is not a GUID.
    /// </summary>
    public string StorePhoto(byte[] photoData)
    {
      if (photoData == null)
        throw new ArgumentNullException(nameof(photoData));

      var fileName = StorePhoto(photoData, FileManager.GetUserDataPath());
      _imageSyncService.AddExpectedUserMediaFile(new LocalStorage.Repository.MediaDescriptor(Guid.Parse(LoginManager.UserId), fileName));
      return fileName;
    }

    /// <summary>
    /// Temp photos are not registered for sync; KeepTempPhoto promotes one later.
    /// </summary>
    public string StoreTempPhoto(byte[] photoData)
    {
      if (photoData is null)
        throw new ArgumentNullException(nameof(photoData));

      return StorePhoto(photoData, FileManager.GetTempDataPath());
    }

    /// <summary>
    /// Does nothing for a null or blank name, or when the file does not exist. The empty-string
    /// substitution keeps Path.Combine from getting null.
    /// </summary>
    public void DeleteExistingPhoto(string path)
    {
      var photoPath = System.IO.Path.Combine(FileManager.GetUserDataPath(), path ?? string.Empty);

      if (false == string.IsNullOrWhiteSpace(path)
        && File.Exists(photoPath))
      {
        File.Delete(photoPath);
      }
    }

    public void DeleteTempPhoto(string filename)
    {
      var photoPath = System.IO.Path.Combine(FileManager.GetTempDataPath(), filename ?? string.Empty);

      if (false == string.IsNullOrWhiteSpace(filename)
        && File.Exists(photoPath))
      {
        File.Delete(photoPath);
      }
    }

    /// <summary>
    /// Copies rather than moves, overwriting any user file of the same name; the temp file remains
    /// until deleted.
    /// </summary>
    public void KeepTempPhoto(string filename)
    {
      var tempPhoto = System.IO.Path.Combine(FileManager.GetTempDataPath(), filename);
      var userPhoto = System.IO.Path.Combine(FileManager.GetUserDataPath(), filename);
      File.Copy(tempPhoto, userPhoto, overwrite: true);
      _imageSyncService.AddExpectedUserMediaFile(new LocalStorage.Repository.MediaDescriptor(Guid.Parse(LoginManager.UserId), filename));
    }

    public void DeleteTempDirectory()
    {
      // Removes the folder and everything in it; Directory.Delete throws if the folder does not
      // exist.
      Directory.Delete(FileManager.GetTempDataPath(), recursive: true);
    }

    public bool UserPhotoExists(string fileName)
    {
      return PhotoExists(FileManager.GetUserDataPath(), fileName);
    }

    public bool PhotoExists(string sourceDirectory, string fileName)
    {
      // Path.Combine throws on a null directory or file name.
      return File.Exists(System.IO.Path.Combine(sourceDirectory, fileName));
    }

    /// <summary>
    /// Draws new GUID names until one is unused in the directory. Every name ends in .jpg whatever
    /// the bytes hold.
    /// </summary>
    private string StorePhoto(byte[] photoData, string directory)
    {
      var imageFileName = $"{Guid.NewGuid().ToString()}.jpg";
      var path = System.IO.Path.Combine(directory, imageFileName);

      while (File.Exists(path))
      {
        imageFileName = $"{Guid.NewGuid().ToString()}.jpg";
        path = System.IO.Path.Combine(directory, imageFileName);
      }

      File.WriteAllBytes(path, photoData);
      return imageFileName;
    }

    // netstandard2.0 has no File.ReadAllBytesAsync or File.WriteAllBytesAsync.
    private static async Task<byte[]> ReadAllBytesAsync(string path, CancellationToken cancelToken = default)
    {
      // useAsync asks for asynchronous I/O, so ReadAsync does not block a thread.
      using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, useAsync: true))
      {
        // Sized to the file length at open time; if the file shrinks, count reaches 0 and the tail
        // stays zeroed.
        var data = new byte[stream.Length];
        var read = 0;
        while (read < data.Length)
        {
          var count = await stream.ReadAsync(data, read, data.Length - read, cancelToken).ConfigureAwait(false);
          if (count == 0) break;
          read += count;
        }
        return data;
      }
    }

    private static async Task WriteAllBytesAsync(string path, byte[] bytes, CancellationToken cancelToken = default)
    {
      // FileMode.Create truncates an existing file, so a re-download fully replaces the cached
      // copy.
      using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read, 4096, useAsync: true))
      {
        await stream.WriteAsync(bytes, 0, bytes.Length, cancelToken).ConfigureAwait(false);
      }
    }
  }
}
