/*
 * Scans the device photo library from a given date for pictures that an on-device image labeler
 * tags as fish, and shows each match in a grid while a progress bar advances. Setting
 * LastScanDate, which the view model pushes through binding, starts a background run with two
 * concurrent loops joined by a one-slot queue. FetchPhotos reads MediaStore rows, drops images
 * without an EXIF date or location, decodes and orients a small bitmap, and enqueues it.
 * ScanPhotos dequeues each bitmap, labels it and forwards fish photos through
 * ImageDetectedCommand. FetchPhotos lowers _totalImages, ScanPhotos raises _processedImages, and
 * each change redraws the progress; OnDestroy cancels the shared token.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Widget;
using PelraRio.Common.ViewModels.AnglrVision;
using LorveNex.Droid.Helpers;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.AnglrVision;
using LorveNex.Droid.UI.Adapter.AnglrVision.ViewHolders;
using LorveNex.Droid.Views;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Location;
using Nito.AsyncEx;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Firebase.ML.Vision;
using Firebase.ML.Vision.Common;
using Firebase.ML.Vision.Label;
using Android.Graphics;
using AndroidX.ExifInterface.Media;
using PelraRio;
using MvvmCross.DroidX.RecyclerView;

namespace LorveNex.Droid.UI.AnglrVision
{
    [MvvmCross.Platforms.Android.Presenters.Attributes.MvxActivityPresentation]
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.UiMode, Theme = "@style/LorveNexTheme", MainLauncher = false, NoHistory = true)]
    public class AnglrVisionActivity : ActivityBase<AnglrVisionViewModel>
    {
        private TextView _backButton;
        private MvxRecyclerView _imageRecyclerView;
        private AnglrRecyclerAdapter _recyclerAdapter;
        private ProgressBar _progressBar;
        private TextView _fromDateTextView;
        private TextView _progressTextView;
        private TextView _anglingFactsTextView;

        /// <summary>
        /// Started at the beginning of each processing run and never reset, so every logged elapsed
        /// time counts from the first start.
        /// </summary>
        private Stopwatch _processingStopwatch = new Stopwatch();
        /// <summary>
        /// One source for the activity's lifetime, so the single Cancel in OnDestroy stops every
        /// run started through LastScanDate.
        /// </summary>
        private CancellationTokenSource _processingCanceller = new CancellationTokenSource();

        private int _totalImagesValue = 0;
        private int _processedImagesValue = 0;
        private DateTimeOffset _lastScanDate;

        /// <summary>
        /// With capacity 1 the fetcher waits in EnqueueAsync until the scanner has dequeued, so at
        /// most one decoded bitmap waits ahead of the one being labeled.
        /// </summary>
        const int _queueSize = 1;

        /// <summary>
        /// Every assignment, including each decrement for a skipped image, recomputes the progress.
        /// For example, 4 processed of 10 shows 40%, and if two images are then skipped the total
        /// drops to 8 and the bar shows 50%.
        /// </summary>
        private int _totalImages
        {
            get => _totalImagesValue;
            set
            {
                _totalImagesValue = value;

                UpdateProgress();
            }
        }

        /// <summary>
        /// Raised by the scanner once per dequeued item, and each increment also redraws the
        /// progress bar.
        /// </summary>
        private int _processedImages
        {
            get => _processedImagesValue;
            set
            {
                _processedImagesValue = value;

                UpdateProgress();
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.anglr_vision_view);

            _backButton = FindViewById<TextView>(Resource.Id.zaldevan_vision_cancel_textview);
            _fromDateTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_from_date_textview);
            _imageRecyclerView = FindViewById<MvxRecyclerView>(Resource.Id.zaldevan_vision_images_recyclerview);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.zaldevan_vision_progressbar);
            _progressTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_percentage_textview);
            _anglingFactsTextView = FindViewById<TextView>(Resource.Id.zaldevan_vision_angling_fact_textview);

            // The adapter builds a DetectedImageViewHolder for each row, and its data observer is
            // tied to the same recycler view that displays the items.
            _recyclerAdapter = new AnglrRecyclerAdapter(MvxAndroidBindingContext,
                (itemView, bindingContext) => new DetectedImageViewHolder(itemView, bindingContext));
            _recyclerAdapter.RegisterAdapterDataObserver(new DetectedImageRecyclerAdapterDataObserver(_imageRecyclerView));
            _imageRecyclerView.Adapter = _recyclerAdapter;
            _imageRecyclerView.SetLayoutManager(new ZaldevanGridLayoutManager(this, 4));
        }

        protected override void OnResume()
        {
            base.OnResume();

            KeepScreen(true);
        }

        protected override void OnPause()
        {
            base.OnPause();

            KeepScreen(false);
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_backButton).For("Click").To(vm => vm.CloseCommand);
            // The view model's commands are copied into the activity's properties, where the
            // background loops invoke them directly.
            BindingSet.Bind(this).For(v => v.ImageDetectedCommand).To(vm => vm.ImageDetectedCommand);
            BindingSet.Bind(this).For(v => v.ProcessingCompleteCommand).To(vm => vm.ProcessingCompleteCommand);
            BindingSet.Bind(_recyclerAdapter).For(v => v.ItemsSource).To(vm => vm.FishPhotos);
            BindingSet.Bind(_anglingFactsTextView).To(vm => vm.CurrentAnglingFact);
            BindingSet.Bind(_fromDateTextView).To(vm => vm.LastScanString);
            // This binding drives the scan: each value the view model pushes calls the
            // LastScanDate setter, which starts a new processing run.
            BindingSet.Bind(this).For(v => v.LastScanDate).To(vm => vm.LastScanDate);

            return true;
        }

        /// <summary>
        /// With no explicit percentage, the value is derived as processed over total, for example 3
        /// of 12 gives 0.25. While the total is zero nothing is drawn, which avoids dividing by
        /// zero.
        /// </summary>
        private void UpdateProgress(float? percentage = null)
        {
            if (percentage is null && _totalImages > 0)
            {
                percentage = (float)_processedImages / _totalImages;
            }

            if (percentage is null)
            {
                return;
            }

            SetProgressBarValue(percentage.Value);
        }

        private async Task FetchPhotos(DateTimeOffset fromWhen, AsyncProducerConsumerQueue<(Bitmap, MvxCoordinates, DateTime)> queue,
            CancellationToken cancelToken)
        {
            // Queries external images for the file path and capture time, keeps rows whose
            // datetaken (Unix milliseconds) is at or after fromWhen, and returns them oldest
            // first.
            var uri = MediaStore.Images.Media.ExternalContentUri;
            var projection = new[] { "_data", "datetaken" }; // to fetch the path
            var cursor = ContentResolver.Query(uri, projection, $"datetaken >=?", new[] { fromWhen.ToUnixTimeMilliseconds().ToString() }, "datetaken ASC");

            try
            {
                var column_index_data = cursor.GetColumnIndexOrThrow("_data");

                // Starts from every matching row; each row skipped below decrements this, so the
                // bar can still reach 100% once the remaining images are scanned.
                _totalImages = cursor.Count;

                var props = new Dictionary<string, string> { { "From When", fromWhen.ToString() }, { "Total Images", _totalImages.ToString() } };
                LoggingService.LogEvent("BackTrack Fetch Started", properties: props);

                var currentImageCount = 0;

                while (cursor.MoveToNext())
                {
                    Bitmap bitmap = null;

                    try
                    {
                        var absolutePathOfImage = cursor.GetString(column_index_data);
                        var exifInterface = new ExifInterface(absolutePathOfImage);

                        var latLng = exifInterface.GetLatLong();
                        var dateTime = exifInterface.GetAttribute(ExifInterface.TagDatetime);
                        DateTime timestamp;

                        // An image with no EXIF date-time is dropped and stops counting toward the
                        // total.
                        if (string.IsNullOrWhiteSpace(dateTime))
                        {
                            _totalImages--;

                            continue;
                        }

                        try
                        {
                            // EXIF stores the date as colon-separated year, month and day followed
                            // by a time of day; any other text is logged and the image is dropped.
                            timestamp = DateTime.ParseExact(dateTime,
                                "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture);
                        }
                        catch (FormatException e)
                        {
                            LoggingService.LogException(e, $"Error parsing datetime {dateTime} for anglr vision image classification");
                            _totalImages--;
                            continue;
                        }

                        //skip images without a location
                        if (latLng is null || (latLng[0] == 0.0 && latLng[1] == 0.0))
                        {
                            // A latitude and longitude of exactly 0,0 is treated the same as no
                            // location.
                            _totalImages--;
                            continue;
                        }

                        //setup coordinate
                        var coordinates = new MvxCoordinates
                        {
                            Latitude = latLng[0],
                            Longitude = latLng[1]
                        };

                        // Decoding at a 100 by 100 target keeps every queued bitmap small; a null
                        // decode counts as a skipped image.
                        bitmap = ImageHelper.DecodeBitmapForSize(absolutePathOfImage, 100, 100);

                        if (bitmap is null)
                        {
                            _totalImages--;
                            continue;
                        }

                        // The pre-increment counts only images that decoded, and a fetch event is
                        // logged on every 50th one.
                        if (++currentImageCount % 50 == 0)
                        {
                            props = new Dictionary<string, string>
                            {
                                { "CurrentImageCount", currentImageCount.ToString() },
                                { "TotalElapsedTime", _processingStopwatch.Elapsed.ToString() }
                            };
                            LoggingService.LogEvent("BackTrack Photos Fetched", properties: props);
                        }

                        // A missing orientation tag defaults to Normal, so OrientBitmap hands back
                        // the same bitmap without copying it.
                        var orientation = exifInterface.GetAttributeInt(ExifInterface.TagOrientation,
                            (int)Android.Media.Orientation.Normal);

                        // OrientBitmap may recycle the original, so only the returned bitmap is
                        // enqueued.
                        bitmap = OrientBitmap(bitmap, orientation);

                        //send to queue
                        await queue.EnqueueAsync((bitmap, coordinates, timestamp), cancelToken)
                            .ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        // When cancellation caused the failure, including an EnqueueAsync canceled
                        // while waiting for space, rethrowing ends the loop. Any other failure is
                        // logged and the image is removed from the total.
                        if (cancelToken.IsCancellationRequested)
                        {
                            throw;
                        }

                        LoggingService.LogException(e, "Failed to fetch image");

                        _totalImages--;
                    }
                }

                // Marks the queue finished, so the scanner's OutputAvailableAsync returns false
                // once the last item is drained and ScanPhotos ends.
                queue.CompleteAdding();
            }
            finally
            {
                // The cursor is closed on normal completion, on cancellation and on any escaping
                // exception.
                cursor.Close();
            }
        }

        /// <summary>
        /// Maps EXIF orientation codes to a transform: 2 and 4 mirror, 3, 6 and 8 rotate, and 5 and
        /// 7 rotate and then mirror; 1 and any other value return the input untouched. When the
        /// rotated copy is created the source is recycled, so callers must keep only the returned
        /// bitmap; if creation throws, the original is returned intact.
        /// </summary>
        private static Bitmap OrientBitmap(Bitmap image, int exifOrientation)
        {
            var matrix = new Matrix();

            switch (exifOrientation)
            {
                case 2:
                    matrix.SetScale(-1, 1);
                    break;
                case 4:
                    matrix.SetScale(1, -1);
                    break;
                case 6:
                    matrix.SetRotate(90);
                    break;
                case 3:
                    matrix.SetRotate(180);
                    break;
                case 8:
                    matrix.SetRotate(270);
                    break;
                case 5:
                    matrix.SetRotate(90);
                    matrix.PostScale(-1, 1);
                    break;
                case 7:
                    matrix.SetRotate(-90);
                    matrix.PostScale(-1, 1);
                    break;
                default:
                    return image;
            }

            Bitmap updatedBitmap;

            try
            {
                updatedBitmap = Bitmap.CreateBitmap(image, 0, 0, image.Width, image.Height, matrix, true);
            }
            catch
            {
                return image;
            }

            image.Recycle();

            return updatedBitmap;
        }

        /// <summary>
        /// The low confidence threshold of 0.05 lets weak labels through to the fish check. A
        /// single listener is reused for every image, which relies on each scan being awaited
        /// before the next one starts.
        /// </summary>
        private async Task ScanPhotos(AsyncProducerConsumerQueue<(Bitmap, MvxCoordinates, DateTime)> queue, CancellationToken cancelToken)
        {
            var detectorOptions = new FirebaseVisionLabelDetectorOptions.Builder()
                .SetConfidenceThreshold(0.05f)
                .Build();
            var imageProcessListener = new ImageClassifierListener();
            var labeler = FirebaseVision.Instance.GetVisionLabelDetector(detectorOptions);
            var scansSinceLastGC = 0;
            var detectedImages = 0;

            try
            {
                while (await queue.OutputAvailableAsync(cancelToken).ConfigureAwait(false))
                {
                    try
                    {
                        var (bitmap, coordinates, timestamp) = await queue.DequeueAsync(cancelToken).ConfigureAwait(false);

                        var visionImage = FirebaseVisionImage.FromBitmap(bitmap);

                        //prewarm GC
                        if (scansSinceLastGC == 50)
                        {
                            // Forces a collection after every 50 completed scans to free bitmap
                            // and vision memory before it runs short.
                            System.GC.Collect();

                            scansSinceLastGC = 0;
                        }

                        bool wasFish;

                        try
                        {
                            wasFish = await ScanPhoto(visionImage, labeler, imageProcessListener, cancelToken);

                            scansSinceLastGC++;

                            //FirebaseVision Crashes the app if an out of memory occurs. We will collect
                            // garbage to free up space and rescan
                        }
                        catch (Java.Lang.OutOfMemoryError)
                        {
                            // After an out-of-memory error the same image is retried once after a
                            // collection. A second failure reaches the outer catch, where it is
                            // logged and the image still counts as processed.
                            System.GC.Collect();

                            wasFish = await ScanPhoto(visionImage, labeler, imageProcessListener, cancelToken);

                            scansSinceLastGC = 1;
                        }

                        if (wasFish)
                        {
                            detectedImages++;

                            //now show the user which ones were detected
                            using (var stream = new MemoryStream())
                            {
                                // The oriented small bitmap is stored as a full-quality JPEG.
                                // MemoryStream.ToArray still returns its bytes after the using
                                // block disposes the stream, so the lambda can build the image
                                // stream later.
                                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);

                                var item = new FishPhotoItemViewModel((ct) => GetStreamFromImageData(stream.ToArray(), ct), coordinates, timestamp);

                                // Invoked on the background thread; when no command is bound, or
                                // it refuses the item, the photo is not shown.
                                if (ImageDetectedCommand?.CanExecute(item) is true)
                                {
                                    ImageDetectedCommand.Execute(item);
                                }
                            }
                        }

                        // The bitmap is freed once labeling, and compression for a match, are
                        // finished, because the grid item keeps only the JPEG bytes.
                        bitmap.Recycle();
                        bitmap.Dispose();
                    }
                    catch (Exception e)
                    {
                        if (cancelToken.IsCancellationRequested)
                        {
                            throw;
                        }

                        LoggingService.LogException(e, "Failed to process image");
                    }

                    // Counts every pass through the loop, including images that failed, so
                    // processed can catch up with the total.
                    _processedImages++;

                    if (_processedImages % 50 == 0)
                    {
                        var props = new Dictionary<string, string>
                        {
                            { "TotalMemory", System.GC.GetTotalMemory(false).ToString() },
                            { "ScannedPhotosCount", _processedImages.ToString() },
                            { "TotalElapsedTime", _processingStopwatch.Elapsed.ToString() }
                        };
                        LoggingService.LogEvent("BackTrack Photos Scanned", properties: props);
                    }
                }

                var endProps = new Dictionary<string, string>
                {
                    { "TotalMemory", GC.GetTotalMemory(false).ToString() },
                    { "ProcessedPhotosCount", _processedImages.ToString()},
                    { "DetectedPhotosCount", detectedImages.ToString() },
                    { "TotalElapsedTime", _processingStopwatch.Elapsed.ToString() }
                };
                LoggingService.LogEvent("BackTrack Scan Complete", properties: endProps);
            }
            finally
            {
                // The native labeler is closed whether the loop ends normally, is canceled or
                // throws.
                labeler.Close();
            }
        }

        /// <summary>
        /// Gives the shared listener a fresh completion source before each detection, so the
        /// success or failure callback completes this call's task. WaitAsync lets cancellation end
        /// the wait without waiting for the detection to report back.
        /// </summary>
        private static Task<bool> ScanPhoto(FirebaseVisionImage visionImage, FirebaseVisionLabelDetector labeler,
            ImageClassifierListener listener, CancellationToken cancelToken)
        {
            listener.CallbackTcs = new TaskCompletionSource<bool>();

            labeler.DetectInImage(visionImage)
            .AddOnFailureListener(listener)
            .AddOnSuccessListener(listener);

            return listener.CallbackTcs.Task
            .WaitAsync(cancelToken);
        }

        /// <summary>
        /// A fire-and-forget run on the thread pool. Both loops are started before the single await
        /// so they work on the shared queue at the same time. On cancellation the run returns
        /// early, skipping the completion log and command; other errors are logged and the
        /// completion command still runs.
        /// </summary>
        private void StartPhotoProcessing(DateTimeOffset fromWhen, CancellationToken cancelToken)
        {
            _ = Task.Run(async () =>
            {
                _processingStopwatch.Start();

                var queue = new AsyncProducerConsumerQueue<(Bitmap, MvxCoordinates, DateTime)>(_queueSize);

                try
                {
                    //spin off the fetching of photos from the device
                    var fetchTask = FetchPhotos(fromWhen, queue, cancelToken);
                    var scanTask = ScanPhotos(queue, cancelToken);

                    //wait for both tasks to complete
                    await Task.WhenAll(fetchTask, scanTask);
                }
                catch (Exception e)
                {
                    if (cancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    LoggingService.LogException(e, $"BackTrak photo processing failed");
                }

                var props = new Dictionary<string, string> { { "Total Images", _totalImages.ToString() }, { "Elapsed Time", _processingStopwatch.Elapsed.TotalSeconds.ToString() } };
                LoggingService.LogEvent("BackTrack Completed", properties: props);

                if (ProcessingCompleteCommand?.CanExecute(null) is true)
                {
                    ProcessingCompleteCommand.Execute(null);
                }
            });
        }

        /// <summary>
        /// Each call wraps the stored JPEG bytes in a new MemoryStream and returns an
        /// already-completed task.
        /// </summary>
        private Task<Stream> GetStreamFromImageData(byte[] bytes, CancellationToken cancellationToken)
        {
            var completableTask = new TaskCompletionSource<Stream>();
            completableTask.TrySetResult(new MemoryStream(bytes));

            return completableTask.Task;
        }

        private void SetProgressBarValue(float percent)
        {
            // Converts the fraction to a whole percentage capped at 100, for example 0.456 becomes
            // 45.6 and then 46. The views are updated through RunOnUiThread because progress
            // changes arrive from background threads.
            var progressPercentage = (int)Math.Min(100, Math.Round(percent * 100, 0));

            RunOnUiThread(() =>
            {
                _progressBar.Progress = progressPercentage;
                _progressTextView.Text = $"{progressPercentage}%";
            });
        }

        /// <summary>
        /// Each assignment starts another processing run using the activity-wide cancellation
        /// token.
        /// </summary>
        public DateTimeOffset LastScanDate
        {
            get => _lastScanDate;
            set
            {
                _lastScanDate = value;
                StartPhotoProcessing(value, _processingCanceller.Token);
            }
        }

        public ICommand ImageDetectedCommand { get; set; }
        public ICommand ProcessingCompleteCommand { get; set; }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Cancels both loops; they rethrow the cancellation, and the run exits without
            // reporting completion.
            _processingCanceller.Cancel();
        }
    }

    /// <summary>
    /// Connects the labeler's task callbacks to whichever completion source ScanPhoto last set. A
    /// result completes as true when any label contains "Fish", ignoring case, and as false
    /// otherwise. The result may arrive either as a JavaList or as a Java list, and both are
    /// searched.
    /// </summary>
    class ImageClassifierListener : Java.Lang.Object, Android.Gms.Tasks.IOnSuccessListener, Android.Gms.Tasks.IOnFailureListener, Android.Gms.Tasks.IOnCanceledListener
    {
        /// <summary>
        /// Replaced before each detection; because completion uses the TrySet methods, a second
        /// callback for the same task is ignored.
        /// </summary>
        public TaskCompletionSource<bool> CallbackTcs { get; set; }

        public void OnSuccess(Java.Lang.Object result)
        {
            if (result is JavaList javaList)
            {
                var enumerator = javaList.Cast<FirebaseVisionLabel>();
                var labels = enumerator.ToList();

                if (labels.Any(b => b.Label.Contains("Fish", StringComparison.OrdinalIgnoreCase)))
                {
                    CallbackTcs.TrySetResult(true);
                }
                else
                {
                    CallbackTcs.TrySetResult(false);
                }
            }
            else if (result is Java.Util.IList list)
            {
                var enumerator = list.Iterator();

                while (enumerator.HasNext)
                {
                    var next = (FirebaseVisionLabel)enumerator.Next();

                    // Stops at the first matching label, so the remaining labels are not read.
                    if (next.Label.Contains("Fish", StringComparison.OrdinalIgnoreCase))
                    {
                        CallbackTcs.TrySetResult(true);

                        return;
                    }
                }

                CallbackTcs.TrySetResult(false);
            }
        }

        /// <summary>
        /// The Java exception becomes the task's fault, which ScanPhoto's caller sees when it
        /// awaits the result.
        /// </summary>
        public void OnFailure(Java.Lang.Exception e)
        {
            CallbackTcs.TrySetException(e);
        }

        public void OnCanceled()
        {
            CallbackTcs.TrySetCanceled();
        }
    }
}
