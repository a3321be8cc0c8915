/*
 * Main page of a sketch-effect app: it loads a default image, or a photo from the camera or the
 * picture chooser, downscales it so no side exceeds 800 pixels, and shows it. The apply button
 * runs the sketch pipeline on a thread-pool thread: SketchEffect splits the image into grayscale
 * and inverted layers, the inverted layer is blurred, and BlendingEffect dodges it over the
 * grayscale with gamma. ShowImage records each shown image's pixels and size, which the save
 * button writes to the media library, or opens the upgrade page in trial mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using PicFx.Effects;
using PicFx.ViewModels;
using System.Windows.Controls;

namespace PicFx {
    public partial class MainPage : PhoneApplicationPage {
        /// <summary>
        /// The downscaled source image. Each apply starts from it, not from the last result.
        /// </summary>
        public WriteableBitmap original;
        /// <summary>
        /// Pixels of the image shown last, kept together with widthDes and heightDes for saving.
        /// </summary>
        private int[] des;
        private int widthDes;
        private int heightDes;
        /// <summary>
        /// Passed to BlendingEffect as its gamma value; the luminance slider handler overwrites it.
        /// </summary>
        private float luminanceValue = 0.5f;
        /// <summary>
        /// Passed to the GaussianBlurEffect constructor for the inverted layer; the blur slider
        /// handler overwrites it.
        /// </summary>
        private float blurValue = 4f;
        /// <summary>
        /// Once this is true, layout updates no longer redraw the image.
        /// </summary>
        private bool wasResized = false;
        private Size oldViewportSize;
        private CameraCaptureTask cameraCaptureTask;
        private PhotoChooserTask photoChooserTask;


        public MainPage() {
            InitializeComponent();

            cameraCaptureTask = new CameraCaptureTask();
            cameraCaptureTask.Completed += PhotoProviderTaskCompleted;

            photoChooserTask = new PhotoChooserTask();
            photoChooserTask.Completed += PhotoProviderTaskCompleted;

            // Disable Camera Button if Emulator
            var cameraButton = ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().Where(b => b.IconUri.ToString().ToLower().Contains("camera")).FirstOrDefault();
            // The button is found by an icon URI that contains "camera". If no button matches,
            // nothing is changed.
            if (cameraButton != null) cameraButton.IsEnabled = Microsoft.Devices.Environment.DeviceType != Microsoft.Devices.DeviceType.Emulator;

            // Initialize runs here and again on Loaded. Because of the null check on original, the
            // second call only shows and hides the progress bar.
            Initialize();

        }

        /// <summary>
        /// It loads the default bitmap and shows it.
        /// </summary>
        private void Initialize() {
            this.ProgessBar.Visibility = Visibility.Visible;
            if (original == null) {
                original = new WriteableBitmap(0, 0).FromResource("data/monkeys.jpg");
                original = ResizeImage(original);
                ShowImage(original);
            }
            this.ProgessBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Resize the image
        /// </summary>
        private WriteableBitmap ResizeImage(WriteableBitmap bitmap) {
            // Caps each side at 800 while keeping the aspect ratio. A 1200x1600 image first
            // becomes 800x1066 by width, then 600x800 by height.
            int wantedSize = 800;
            int originalWidth = bitmap.PixelWidth;
            int originalHeight = bitmap.PixelHeight;
            float aspectRatio = originalWidth / (float)originalHeight;
            if (bitmap.PixelWidth > wantedSize) {
                bitmap = bitmap.Resize(wantedSize, (int)(wantedSize / aspectRatio), WriteableBitmapExtensions.Interpolation.Bilinear);
            }
            if (bitmap.PixelHeight > wantedSize) {
                bitmap = bitmap.Resize((int)(wantedSize * aspectRatio), wantedSize, WriteableBitmapExtensions.Interpolation.Bilinear);
            }
            return bitmap;
        }

        /// <summary>
        /// Applies the selected effect on a separate thread.
        /// </summary>
        private void ApplySelectedEffectAndShowImageAsync(WriteableBitmap bitmap) {
            ProgessBar.Visibility = Visibility.Visible;
            var dispatcher = Dispatcher;
            // The bitmap belongs to the UI thread, so its size and pixels are read here.
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;
            int[] pixels = bitmap.Pixels;
            // The worker reads blurValue and luminanceValue when it runs, not when the button was
            // tapped.
            ThreadPool.QueueUserWorkItem((state) => {

                int[][] resultPixels = new SketchEffect().Process(pixels, width, height, blurValue, luminanceValue);

                // In flat areas the blurred negative nearly cancels the grayscale layer in blend,
                // which gives near-white. Where the two differ, at edges, darker values remain.
                resultPixels[1] = new GaussianBlurEffect(blurValue).Process(resultPixels[1], width, height);
                resultPixels[1] = BlendingEffect.Process(resultPixels[1], resultPixels[0], width, height, luminanceValue);
                // Showing the result touches UI objects, so it is sent back through the page's
                // dispatcher.
                dispatcher.BeginInvoke(() => {
                    ShowImage(resultPixels[1].ToWriteableBitmap(width, height));
                    ProgessBar.Visibility = Visibility.Collapsed;
                });
            });
        }

        /// <summary>
        /// Shows the given image
        /// </summary>
        private void ShowImage(WriteableBitmap result) {

            // Without a Viewport nothing is recorded, and des keeps the previous image.
            if (Viewport != null) {
                Viewport.Source = result;
                des = result.Pixels;
                widthDes = result.PixelWidth;
                heightDes = result.PixelHeight;
            }
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e) {
            Initialize();
        }

        private void ApplicationBarIconFolderButton_Click(object sender, EventArgs e) {
            photoChooserTask.Show();
        }

        private void ApplicationBarIconCameraButton_Click(object sender, EventArgs e) {
            cameraCaptureTask.Show();
        }

        /// <summary>
        /// It fires when a new photo is loaded.
        /// </summary>
        private void PhotoProviderTaskCompleted(object sender, PhotoResult e) {
            if (e != null) {
                // A cancelled or failed pick leaves the current image as it is.
                if (e.TaskResult == TaskResult.OK) {

                    BitmapImage tmpResult = new BitmapImage();
                    tmpResult.SetSource(e.ChosenPhoto);
                    original = new WriteableBitmap(tmpResult);
                    original = ResizeImage(original);

                    // The viewport Image is replaced by a new one that holds the photo, and the
                    // layout handler is moved from the old control to the new one.
                    this.ViewportContainer.Children.Remove(Viewport);
                    Viewport.LayoutUpdated -= Viewport_LayoutUpdated;
                    Viewport = new Image {
                        Source = original
                    };

                    Viewport.LayoutUpdated += Viewport_LayoutUpdated;
                    this.ViewportContainer.Children.Add(Viewport);

                    ShowImage(original);
                }
            }

        }

        private void ApplicationBarApplyButton_Click(object sender, EventArgs e) {
            ApplySelectedEffectAndShowImageAsync(original);
        }

        private void ApplicationBarIconSaveButton_Click(object sender, EventArgs e) {

            // Trial users are sent to the upgrade page instead of saving.
            if (ArtLove.Upgrade.IsTrial()) {
                NavigationService.Navigate(new Uri("/Upgrade.xaml", UriKind.Relative));
            } else {
                this.ProgessBar.Visibility = Visibility.Visible;
                WaitCallback work = (state) => {
                    try {
                        // The bitmap is built on the UI thread through the dispatcher, because
                        // WriteableBitmap is a UI object. The worker thread only queues this step.
                        Dispatcher.BeginInvoke(() => {

                            WriteableBitmap bmp = new WriteableBitmap(widthDes, heightDes);
                            // BlockCopy counts bytes, so it copies four per ARGB int. ShowImage
                            // sets des and the size fields together, so the lengths match.
                            Buffer.BlockCopy(des, 0, bmp.Pixels, 0, des.Length * 4);
                            var imgName = string.Format("Sketch_{0:yyyy-MM-dd_hh-mm-ss-tt}.jpg", DateTime.Now);

                            try {
                                bmp.SaveToMediaLibrary(imgName);
                            } catch (System.InvalidOperationException) {
                                System.Windows.MessageBox.Show("Please remove your phone from Zune");
                            }
                        });
                    } finally {
                        // This is queued after the save on the same dispatcher, so the progress
                        // bar hides once the save call has returned.
                        Dispatcher.BeginInvoke(() => {
                            this.ProgessBar.Visibility = Visibility.Collapsed;
                        });
                    }
                };

                ThreadPool.QueueUserWorkItem(work);
            }
        }

        private void ApplicationBarMenuItemAbout_Click(object sender, EventArgs e) {
            NavigationService.Navigate(new Uri("/AboutPage.xaml", UriKind.Relative));
        }

        private void Viewport_LayoutUpdated(object sender, EventArgs e) {
            // Redraws the original image on the first change of the viewport's actual size. After
            // that it stops, because wasResized stays set.
            if (Viewport != null && !wasResized) {
                if (Viewport.ActualWidth != oldViewportSize.Width || Viewport.ActualHeight != oldViewportSize.Height) {
                    // Show Image
                    ShowImage(original);

                    // Set new ViewPort Size
                    oldViewportSize = new Size(Viewport.ActualWidth, Viewport.ActualHeight);
                    wasResized = true;
                }
            }
        }

        private void luminanceChange(object sender, RoutedPropertyChangedEventArgs<double> e) {
            this.luminanceValue = (float)e.NewValue;
        }

        private void blurChange(object sender, RoutedPropertyChangedEventArgs<double> e) {
            this.blurValue = (float)e.NewValue;
        }

        /// <summary>
        /// Empties the back stack and disables the page and its icon buttons. The event is not
        /// cancelled, so the back press leaves the app.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e) {
            base.OnBackKeyPress(e);
            while (NavigationService.BackStack.Any()) NavigationService.RemoveBackEntry();
            IsHitTestVisible = IsEnabled = false;
            if (base.ApplicationBar != null)
                foreach (ApplicationBarIconButton btn in base.ApplicationBar.Buttons.OfType<ApplicationBarIconButton>())
                    btn.IsEnabled = false;
        }



    }
}
