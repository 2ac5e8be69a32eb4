/*
 * Builds the menu screen: one tappable link per ScreenVariant, reported to listeners as
 * OpenPageClicked, plus controls that download or delete ten files in the documents folder. Each
 * file name also serves as a key in Constants' stored flags, marking that file as downloaded;
 * separate flags hold the switch state and whether a download is running. Turning the switch on
 * runs DownloadFiles under a fresh CancellationTokenSource kept in cts, and turning it off cancels
 * that source. The delete button removes the files, clears their flags and turns the switch off,
 * which in turn cancels any running download.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Emotion_Equalizer
{
    public class MenuPage : ContentPage
	{
		/// <summary>
		/// Spinners shown while a download or a deletion is in progress.
		/// </summary>
		StackLayout load_download, load_delete;
		private Switch switcher;
		/// <summary>
		/// The same ten names drive downloading and deleting, and each name doubles as its own
		/// downloaded flag key.
		/// </summary>
		private static readonly string[] FILE_NAMES = new[]
		{
			Constants.FileNames.INTRODUCTION_INSTRUCTIONS, Constants.FileNames.INTRODUCTION_EXERCISE,
			Constants.FileNames.VERBAL_WRITTEN_INSTRUCTIONS, Constants.FileNames.VERBAL_WRITTEN_EXERCISE,
			Constants.FileNames.SOUNDS_PHYSICAL_MOVEMENT_INSTRUCTIONS, Constants.FileNames.SOUNDS_PHYSICAL_MOVEMENT_EXERCISE,
			Constants.FileNames.NOTICE_ALLOW_WELCOME_INSTRUCTIONS, Constants.FileNames.NOTICE_ALLOW_WELCOME_EXERCISE,
			Constants.FileNames.SAFE_PLACE_INSTRUCTIONS, Constants.FileNames.SAFE_PLACE_EXERCISE
		};
		
		/// <summary>
		/// Source for the running download; null when none is running.
		/// </summary>
		CancellationTokenSource cts;
        /// <summary>
        /// The same folder DownloadFiles builds its target paths from.
        /// </summary>
        string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        public MenuPage()
		{
			Label online = new Label{ Text = "Online Play", TextColor = Color.White };
			online.Margin = new Thickness(0, 0, 3, 20);
            online.HorizontalOptions = LayoutOptions.Start;
			online.VerticalOptions = LayoutOptions.EndAndExpand;
			// The three values apply to iOS, Android and Windows Phone in that order.
			online.FontFamily = Device.OnPlatform("Myriad Pro", "MyriadPro_Regular.otf#Myriad Pro", "");
            Label offline = new Label{ Text = "Offline Play", TextColor = Color.White };
			offline.Margin = new Thickness(3, 0, 3, 20);
            offline.HorizontalOptions = LayoutOptions.Start;
			offline.VerticalOptions = LayoutOptions.EndAndExpand;
			offline.FontFamily = Device.OnPlatform("Myriad Pro", "MyriadPro_Regular.otf#Myriad Pro", "");
            switcher = new Switch
			{
				Margin = new Thickness(2, 0, 3, 15),
				HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.EndAndExpand
			};
			// add a handler for the Toggled event  
			switcher.Toggled += switcher_Toggled;

			this.load_download = new StackLayout {
				Margin = new Thickness(3, 0, 0, 15),
				WidthRequest = 40,
				HeightRequest = 40,
                IsVisible = false,
				BackgroundColor = Color.Transparent,
                Children = {
					new ActivityIndicator {
						IsEnabled = true,
						Margin = 5,
                        Color = Color.White,
						IsRunning = true
					}
				}
			};
			this.load_delete = new StackLayout
			{
				WidthRequest = 40,
				HeightRequest = 40,
				IsVisible = false,
				BackgroundColor = Color.Transparent,
				Children = {
					new ActivityIndicator
					{
						IsEnabled = true,
						Margin = 5,
						Color = Color.White,
						IsRunning = true
					}
				}
			};
			Button offlineButton = new Button
			{
				Text = "Delete Files",
				TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			offlineButton.FontFamily = Device.OnPlatform("Myriad Pro", "MyriadPro_Regular.otf#Myriad Pro", "");
			offlineButton.Clicked += OnClearCatchClicked;
			
            // create links pages
			var stackLinks = new StackLayout
			{
				Padding = new Thickness(0, 50, 0, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.Transparent
			};
            // One link per ScreenVariant value, each followed by a one-unit black divider line.
            foreach (ScreenVariant variant in Enum.GetValues(typeof(ScreenVariant)))
            {
				var link = new MainLink(variant.ToTitle());
                if (variant != ScreenVariant.MoreInfo) {
					link.VerticalOptions = LayoutOptions.Center;
				} else {
					// MoreInfo gets a fixed margin instead of centring, setting it apart from the
					// other links.
					link.Margin = new Thickness(30, 20, 0, 5);
				}
                // add tap gesture recognizer
				link.GestureRecognizers.Add(new TapGestureRecognizer
				{
					Command = new Command(OnOpenPageClicked),
		            CommandParameter = (int)variant
				});
                stackLinks.Children.Add(link);
				stackLinks.Children.Add(new BoxView {
					HeightRequest = 1,
					BackgroundColor = Color.Black,
					HorizontalOptions = LayoutOptions.FillAndExpand
				});
            }

			StackLayout techDownloadStackLayout = new StackLayout
			{
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.EndAndExpand,
				Orientation = StackOrientation.Vertical,
				Margin = new Thickness(10, 10, 0, 10)
			};
			
			
			techDownloadStackLayout.Children.Add(new StackLayout {
				BackgroundColor = Color.Transparent,
				Orientation = StackOrientation.Horizontal,
				Children = {
					offlineButton,
					this.load_delete
				}
			});
			techDownloadStackLayout.Children.Add(new StackLayout {
				BackgroundColor = Color.Transparent,
				Orientation = StackOrientation.Horizontal,
				Children = {
					online,
					switcher,
					offline,
					this.load_download
				}
			});
			stackLinks.Children.Add(techDownloadStackLayout);

			var scroll = new ScrollView { Content = stackLinks }; // create ScrollView for menu
			Content = scroll;
            BackgroundImage = "slide.png";
            BackgroundColor = Color.Red;
            Title = "Menu";
            Icon = "menu_icon.png";
			// Restores the spinner from the stored flag, so a page built during a download shows
			// it.
			if (Constants.isAudio(Constants.is_downloading))
			{
				load_download.IsVisible = true;
			}
			else {
				load_download.IsVisible = false;
			}
			// The Toggled handler is already attached, so setting true here raises Toggled and
			// restarts DownloadFiles, resuming from the stored state. Setting false on a switch
			// that is already off raises nothing.
			if (Constants.isAudio(Constants.is_switchedOn))
			{
				switcher.IsToggled = true;
			}
			else
			{
				switcher.IsToggled = false;
			}
		}
		public event Action<ScreenVariant> OpenPageClicked;
		public void OnOpenPageClicked(object parameter)
		{
            // The command parameter arrives as the int stored on the tap recognizer; Enum.ToObject
            // turns it back into the enum value with that number, e.g. 2 becomes the variant whose
            // value is 2.
            var variant = (ScreenVariant)Enum.ToObject(typeof(ScreenVariant), parameter);
			OpenPageClicked?.Invoke(variant);
		}
		private async void OnClearCatchClicked(object sender, EventArgs e)
		{
            // Checked first so the user gets a message rather than a silent no-op when nothing is
            // on disk.
            bool any = FILE_NAMES.Any((fileName) => {
                return File.Exists(Path.Combine(path, fileName));
            });
            if (!any)
            {
                await DisplayAlert("Alert", "No files found", "OK");
            }
            else
            {

                load_delete.IsVisible = true;
                foreach (string fileName in FILE_NAMES)
                {
                    if (File.Exists(Path.Combine(path, fileName)))
                    {
                        File.Delete(Path.Combine(path, fileName));
                        // Clearing the flag makes DownloadFiles fetch this file again on the next
                        // run.
                        Constants.saveAudioKey(fileName,false);
                    }
                }
                await DisplayAlert("Info", "All files are deleted", "OK");
                load_delete.IsVisible = false;
                // If the switch was on, this raises Toggled with false, which cancels any running
                // download and clears both stored flags.
                switcher.IsToggled = false;
                Constants.saveAudioKey(Constants.is_switchedOn, false);
            }
		}
		async void switcher_Toggled(object sender, ToggledEventArgs e)
		{
			if (e.Value)
			{
				this.switcher.IsToggled = true;
				Constants.saveAudioKey(Constants.is_switchedOn, true);
				// Persisted so a newly built MenuPage shows the spinner while this download runs.
				Constants.saveAudioKey(Constants.is_downloading, true);
				this.load_download.IsVisible = true;
				var source = cts = new CancellationTokenSource();
				// The page keeps cts only while the download runs; it is nulled afterwards so a
				// later "off" toggle has nothing to cancel. A download that was cancelled and
				// replaced by a newer one leaves the newer one's source and flags alone.
				await DownloadFiles(cts.Token);
				if (cts != source)
					return;
				cts = null;
				Constants.saveAudioKey(Constants.is_downloading, false);
				this.load_download.IsVisible = false;
			}
			else {
                // Cancel only signals; the awaiting "on" branch finishes once DownloadFiles
                // returns.
                cts?.Cancel();
				this.switcher.IsToggled = false;
				this.load_download.IsVisible = false;
				Constants.saveAudioKey(Constants.is_switchedOn, false);
				Constants.saveAudioKey(Constants.is_downloading, false);
            }
		}
		/// <summary>
		/// Downloads the missing files into the documents folder in list order, with a one-minute
		/// limit per file; the first failure or timeout stops the loop, leaving the remaining files
		/// for the next run.
		/// </summary>
		private async Task DownloadFiles(CancellationToken cToken)
        {
            int i;
            // Files are fetched one at a time; files already on disk and marked downloaded are
            // skipped, so a restarted download resumes where it stopped.
            for (i = 0; i < FILE_NAMES.Length; ++i)
			{
				// Checked between files; a transfer already underway is stopped through the token
				// registration below.
				if(cToken.IsCancellationRequested) break;
				string localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FILE_NAMES[i]);
				// A file is fetched when it is missing or its flag is false; e.g. a file on disk
				// whose flag is false is downloaded again and replaces the old copy.
				if (!File.Exists(localPath) || !Constants.isAudio(FILE_NAMES[i]))
				{
					Uri uri = new Uri(Constants.BASE_URL + FILE_NAMES[i]);
					// Each download writes to a file of its own and moves it to localPath only once
					// complete, so a killed app or a cancelled download leaves no partial file there.
					string partPath = Path.GetTempFileName();

					try
					{
						// The registration calls CancelAsync on this client when the token is
						// cancelled, and is disposed with it so a later cancel does not reach this
						// client.
						using (WebClient webClient = new WebClient())
						using (cToken.Register(webClient.CancelAsync))
						{
							Task download = webClient.DownloadFileTaskAsync(uri, partPath);
							// The limit applies to each file, not to the whole set.
							Task delayTask = Task.Delay(TimeSpan.FromMinutes(1));

							// WhenAny itself does not throw; awaiting the winner below is what
							// surfaces a failed download into the catch.
							Task task = await Task.WhenAny(download, delayTask);
							if (task == delayTask && !cToken.IsCancellationRequested)
							{
								webClient.CancelAsync();
                                // Deletes the partial file.
                                await ClearMessAndDisplayAlertAsync(partPath, cToken);
								// Stops the whole loop, not just this file.
								break;
							} 
                            else {
								await task;
							}
						}
					}
                    catch (WebException) 
                    {
                        await ClearMessAndDisplayAlertAsync(partPath, cToken);
                        break;
					}

                    // Reached only after a completed download; overwrite is allowed because a file
                    // whose flag was false may still exist.
                    File.Move(partPath, localPath, true);
                    Constants.saveAudioKey(FILE_NAMES[i], true);
				}
			}
		}

		private Task ClearMessAndDisplayAlertAsync(string localPath, CancellationToken cToken)
        {
            File.Delete(localPath);
            // The alert is skipped once cancellation was requested, so switching off stays silent.
            return cToken.IsCancellationRequested ? Task.CompletedTask : DisplayAlert("Alert", "No internet connection, please try again", "OK");
		}
	}
}
