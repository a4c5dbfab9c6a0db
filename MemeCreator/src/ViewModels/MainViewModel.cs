/*
 * Drives the sticker picker. It lists sticker sets, opens one to list its stickers, and then
 * either hands a single chosen sticker to the camera page or collects several for a confirmed
 * multi-select. Tiles come from the meme service keyed by CurrentCommunityId, which is null at the
 * set level; setting it retitles the page, tracks the screen and reloads Images. Taps arrive
 * through SelectImageCommand as a Tuple of MemeItem and bytes. Results leave through the
 * OnOpenCamera, OnOpenPersonalSetPage and ReturnSelection events, and network reachability events
 * retry loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using MemeCreator.Helpers;
using MemeCreator.Models;
using MemeCreator.Resources;
using MemeCreator.Services;
using RALLENIX.DTO.Mongo;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace MemeCreator.ViewModels
{
    public partial class MainViewModel : BaseViewModel
    {
        private bool _isLoading;
        /// <summary>
        /// Starts as an empty list; LoadImages sets it to null while a load is running.
        /// </summary>
        private List<MemeItem> _images = new List<MemeItem>();
        /// <summary>
        /// The SelectedImage setter resets this to null right after handling it, so tapping the
        /// same sticker again acts again.
        /// </summary>
        private MemeItem _selectedImage;
        private readonly MemeService _memeService;
        private string _selectedImageUrl;
        private bool _isInternetEnable;
        private IMediaPicker _mediaPicker;
        private const string DefaultMemeUrlConst = "iconsticker.png";
        private string _currentCommunityId;
        private bool _isGoBackVisible;
        private bool _isGoBackCanBeVisible;
        /// <summary>
        /// With 1 and no confirmation, one tap goes straight to the camera; larger values collect
        /// picks up to this count.
        /// </summary>
        private int maxSelectCount = 1;
        private string _subTitle;
        private IAnalyticsService _analyticsService;
        private bool isNeedConfirmSelection;
        private ICommand goBackCommand;
        private ICommand selectImageCommand;
        private ICommand unselectImageCommand;
        private ICommand refreshCommand;
        private ICommand openTwitterCommand;
        private ICommand openVKCommand;
        private ICommand openGalleryCommand;
        private ICommand doneSelectionCommand;
        /// <summary>
        /// Bytes of the last tapped tile, handed to OnOpenCamera by the SelectedImage setter.
        /// </summary>
        private byte[] _imageBytes;

        /// <summary>
        /// this(true) runs first and resolves the toast, save, picker, transform and merge services
        /// and the DbRepository before the members below are set.
        /// </summary>
        public MainViewModel() : this(true)
        {
            _memeService = new MemeLocalService();
            _mediaPicker = Resolver.Resolve<IMediaPicker>();
            _analyticsService = DependencyService.Get<IAnalyticsService>();
            _socialNetworkService = DependencyService.Get<ISocialNetworkService>();
            // Accounts from the Twitter or VK login arrive here and are appended to Images as
            // personal album tiles.
            _socialNetworkService.AccountCreated += SocialNetworkServiceOnAccountCreated;

            SetTitle();

            SelectImageCommand = new Command(SelectImage);
            GoBackCommand = new Command(GoBack);
            RefreshCommand = new Command(Refresh);
            OpenTwitterCommand = new Command(OpenTwitter);
            OpenVKCommand = new Command(OpenVK);
            OpenGalleryCommand = new Command(OpenGallery);
            UnselectImageCommand = new Command(UnselectImage);
            DoneSelectionCommand = new Command(DoneSelection);
            ViewModelHolder.MainVm = this;

            // StartLoad is async void, so the constructor returns before the first load finishes.
            StartLoad();
        }

        public int MaxSelectCount
        {
            get
            {
                return maxSelectCount;
            }
            set
            {
                if( maxSelectCount == value)
                {
                    return;
                }
                maxSelectCount = value;
                OnPropertyChanged("MaxSelectCount");
            }
        }

        public bool IsNeedConfirmSelection
        {
            get
            {
                return isNeedConfirmSelection;
            }
            set
            {
                if( isNeedConfirmSelection == value)
                {
                    return;
                }
                isNeedConfirmSelection = value;
                // IsDoneVisible and IsGoBackVisible are raised too, because both getters read this
                // flag.
                OnPropertyChanged("IsDoneVisible");
                OnPropertyChanged("IsGoBackVisible");
                OnPropertyChanged("IsNeedConfirmSelection");
            }
        }

        public bool IsDoneVisible
        {
            get
            {
                // The Done button needs confirmation mode, a visible back button and at least one
                // collected pick.
                return IsNeedConfirmSelection && IsGoBackVisible && selectedImages.Any();
            }
        }

        private void OpenVK()
        {
            _socialNetworkService.AuthVK();
        }

        private void OpenTwitter()
        {
            _socialNetworkService.AuthTw();
        }

        /// <summary>
        /// A picker that fails or is cancelled makes SelectPicture throw, which is swallowed here.
        /// Otherwise the whole image is copied into memory before the streams are disposed, and the
        /// bytes go to the camera event.
        /// </summary>
        private async void  OpenGallery()
        {
            byte[] imageByteArray=null;
            MediaFile gallerySelected;
            try
            {
                gallerySelected = await CommonHelper.SelectPicture(_mediaPicker);
            }
            catch(Exception)
            {
                return;
            }

            using (gallerySelected)
            using (var source = gallerySelected.Source)
            using (var memoryStream = new MemoryStream())
            {
                source.CopyTo(memoryStream);
                imageByteArray = memoryStream.ToArray();
            }

            OpenCamera(imageByteArray);
        }

        
        private void SocialNetworkServiceOnAccountCreated(object sender, Account account)
        {
            // The account can arrive on a background thread after the profile lookup, so Images is
            // replaced on the main thread. AddPersonalAlbum receives the current list and returns
            // the list to show.
            Device.BeginInvokeOnMainThread(() =>
            {
                Images = _memeService.AddPersonalAlbum(account, Images);
            });
        }

        private void SetTitle()
        {
            // A null community id means the set list is showing, so set-level texts are used.
            Title = _currentCommunityId != null ? AppResources.Stickers : AppResources.Memecreator;
            SubTitle = _currentCommunityId != null ? AppResources.SelectSticker : AppResources.SelectSet;
        }

        private async void Refresh()
        {
            // The cache is cleared only when the service uses the internet and the device can
            // reach it. Each tile's failure is caught separately, for instance a plain image name
            // that new Uri rejects, so the other tiles are still cleared.
            if (_memeService.UseInternet &&
                 Resolver.Resolve<IDevice>().Network.InternetConnectionStatus() !=
                 NetworkStatus.NotReachable)
            {
                foreach (var image in Images ?? Enumerable.Empty<MemeItem>())
                {
                    try
                    {
                        await
                            CachedImage.InvalidateCache(
                                ImageSource.FromUri(
                                    new Uri(image.ImageUrl)), CacheType.All, true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // cached false reloads the list itself instead of using the cached copy.
            await LoadData(false, false);
        }

        public event EventHandler<byte[]> OnOpenCamera;
        public event EventHandler OnOpenPersonalSetPage;
        public event EventHandler<ImageSource[]> ReturnSelection;

        #region Commands

        public ICommand GoBackCommand
        {
            get { return goBackCommand; }
            set
            {
                if (Equals(goBackCommand, value)) return;

                goBackCommand = value;
                OnPropertyChanged("GoBackCommand");
            }
        }

        public ICommand SelectImageCommand
        {
            get { return selectImageCommand; }
            set
            {
                if (Equals(selectImageCommand, value))
                    return;

                selectImageCommand = value;
                OnPropertyChanged("SelectImageCommand");
            }
        }
        public ICommand UnselectImageCommand
        {
            get { return unselectImageCommand; }
            set
            {
                if (Equals(unselectImageCommand, value))
                    return;

                unselectImageCommand = value;
                OnPropertyChanged("UnselectImageCommand");
            }
        }

        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
            set
            {
                if (Equals(refreshCommand, value))
                    return;

                refreshCommand = value;
                OnPropertyChanged("RefreshCommand");
            }
        }

        public ICommand OpenTwitterCommand
        {
            get { return openTwitterCommand; }
            set
            {
                if (Equals(openTwitterCommand, value))
                    return;

                openTwitterCommand = value;
                OnPropertyChanged("OpenTwitterCommand");
            }
        }

        public ICommand OpenVKCommand
        {
            get { return openVKCommand; }
            set
            {
                if (Equals(openVKCommand, value))
                    return;

                openVKCommand = value;
                OnPropertyChanged("OpenVKCommand");
            }
        }

        public ICommand OpenGalleryCommand
        {
            get { return openGalleryCommand; }
            set
            {
                if (Equals(openGalleryCommand, value))
                    return;

                openGalleryCommand = value;
                OnPropertyChanged("OpenGalleryCommand");
            }
        }
        public ICommand DoneSelectionCommand
        {
            get { return doneSelectionCommand; }
            set
            {
                if (Equals(doneSelectionCommand, value))
                    return;

                doneSelectionCommand = value;
                OnPropertyChanged("DoneSelectionCommand");
            }
        }

        #endregion Commands

        public List<MemeItem> Images
        {
            get { return _images; }
            set
            {
                // This is a reference comparison, so assigning a new list always notifies.
                // CommonHelper.ClickPrevent is cleared on every change, including the null set at
                // the start of a load.
                if (Equals(_images, value)) return;
                SetProperty(ref _images, value);
                CommonHelper.ClickPrevent = false;
            }
        }

        /// <summary>
        /// Tiles picked in multi-select mode, each with its image bytes. SelectImage caps the count
        /// at MaxSelectCount, and GoBack and set changes empty it.
        /// </summary>
        private readonly List<Tuple<MemeItem, byte[]>> selectedImages = new List<Tuple<MemeItem, byte[]>>();

        public MemeItem SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                if (Equals(_selectedImage, value)) return;

                SetProperty(ref _selectedImage, value);
                // A null sticker falls back to the bundled default image name.
                SelectedImageUrl = value?.ImageUrl ?? DefaultMemeUrlConst;
                _analyticsService.TrackEvent(new AnalyticsEventModel(AnalyticsEventEnum.Sticker,
                    null, value?.ImageUrl));
                // Uses the bytes stored by the last tap. The field is then reset without
                // notification, so the next assignment of the same item passes the equality check
                // and fires again.
                OpenCamera(_imageBytes);
                _selectedImage = null;
            }
        }

        public bool CanRefresh => _memeService.UseInternet;

        public string SubTitle
        {
            get { return _subTitle; }
            set
            {
                if (string.Equals(_subTitle, value, StringComparison.Ordinal)) return;
                SetProperty(ref _subTitle, value);
            }
        }

        public string SelectedImageUrl
        {
            get { return _selectedImageUrl; }
            set
            {
                if (string.Equals(_selectedImageUrl, value, StringComparison.Ordinal)) return;
                SetProperty(ref _selectedImageUrl, value);
            }
        }

        public bool IsLoading
        {
            // This reads false whenever the service does not use the internet, so the LoadData
            // guard blocks overlapping loads only in online mode.
            get { return _isLoading && CanRefresh; }
            set
            {
                if (_isLoading == value) return;

                SetProperty(ref _isLoading, value);
            }
        }

        public bool IsInternetEnable
        {
            get { return _isInternetEnable; }
            set
            {
                if (_isInternetEnable == value) return;

                SetProperty(ref _isInternetEnable, value);
            }
        }

        private ISocialNetworkService _socialNetworkService;
        private Account _currentAccount;

        public Account CurrentAccount
        {
            get { return _currentAccount; }
            set
            {
                if (Equals(_currentAccount, value)) return;
                SetProperty(ref _currentAccount, value);
            }
        }

        public string CurrentCommunityId
        {
            get { return _currentCommunityId; }
            set
            {
                if (string.Equals(_currentCommunityId, value, StringComparison.Ordinal)) return;
                // The title, the tracked screen and the reload all follow every real change; the
                // reload task is not awaited. The set level is tracked as "StickerSet".
                SetProperty(ref _currentCommunityId, value);

                SetTitle();
                _analyticsService.TrackScreen(_currentCommunityId ?? "StickerSet");
                LoadImages(true);
            }
        }

        public bool IsGoBackCanBeVisible
        {
            get { return _isGoBackCanBeVisible; }
            set
            {
                if (_isGoBackCanBeVisible == value) return;
                SetProperty(ref _isGoBackCanBeVisible, value);
            }
        }

        public bool IsGoBackVisible
        {
            // The back button also shows in confirmation mode, because there back ends the
            // selection.
            get { return _isGoBackVisible || IsNeedConfirmSelection; }
            set
            {
                if (_isGoBackVisible == value) return;
                SetProperty(ref _isGoBackVisible, value);
                OnPropertyChanged("IsDoneVisible");
            }
        }

        private async void SelectImage(object imageParameter)
        {
            // A parameter that is not this tuple type throws InvalidCastException; a null
            // parameter returns below.
            var parameter = ((Tuple<MemeItem, byte[]>)imageParameter);
            var image = parameter?.Item1;

            if (image == null)
                return;

            // Once MaxSelectCount picks are held, further taps are ignored, including taps on set
            // tiles and on the personal set tile.
            if (selectedImages.Count == MaxSelectCount)
                return;

            _imageBytes = parameter.Item2;

            // This post id marks the tile that opens the personal set page instead of a set or
            // sticker.
            if (image.PostId == "PersonalSetPostId")
            {
                OpenPersonalSetPage();
                CommonHelper.ClickPrevent = false;
            }
            else
            {
                if (CurrentCommunityId != null)
                {
                    // A single pick without confirmation goes straight to the camera through the
                    // SelectedImage setter. Otherwise the tile is highlighted and added, and Done
                    // visibility is refreshed.
                    if(MaxSelectCount == 1 && !IsNeedConfirmSelection)
                    {
                        SelectedImage = image;
                    }
                    else
                    {
                        parameter.Item1.IsSelected = true;
                        selectedImages.Add(parameter);
                        OnPropertyChanged("IsDoneVisible");
                    }
                    IsGoBackVisible = IsGoBackCanBeVisible;
                }
                else
                {
                    // A set-level tap starts a new set with no picks. CurrentAccount is set before
                    // CurrentCommunityId because that setter starts the load, which reads the
                    // account.
                    selectedImages.Clear();
                    CurrentAccount = image.Account;
                    CurrentCommunityId = image.PostId;
                    IsGoBackVisible = IsGoBackCanBeVisible;
                }
            }
        }


        private ImageSource[] seletedImages;
        public ImageSource[] SeletedImages
        {
            get { return seletedImages; }
            private set
            {
                if (Equals(seletedImages, value))
                    return;

                seletedImages = value;
                OnPropertyChanged("SeletedImages");
            }
        }


        private void DoneSelection(object obj)
        {
            if (selectedImages.Any())
            {
                // Each ImageSource opens a fresh MemoryStream over the tile bytes on every read,
                // so a consumer can load it more than once.
                SeletedImages = selectedImages.Select(im => ImageSource.FromStream(() => new MemoryStream(im.Item2))).ToArray();
            }
            else
            {
                // An empty array, not null, reports that nothing was picked.
                SeletedImages = new ImageSource[0];
            }
            OnReturnSelection();
        }

        private void UnselectImage(object imageParameter)
        {
            MemeItem image = (MemeItem)imageParameter;

            if (image == null)
                return;

            image.IsSelected = false;
            // If the tile is not in the list, FirstOrDefault yields null and Remove finds nothing
            // to remove.
            selectedImages.Remove( selectedImages.FirstOrDefault( x => x.Item1 == image));
            OnPropertyChanged("IsDoneVisible");
        }

        private async void OpenCamera(byte[] bytes)
        {
            OnOpenCamera?.Invoke(this, bytes);
        }

        public async Task LoadData(bool cached = true, bool fromSqlite = false)
        {
            if (IsLoading) return;

            // With exactly one community configured, the set level is skipped and that community
            // opens directly.
            if (AppConstants.CommunityIds.Count == 1)
            {
                CurrentCommunityId = AppConstants.CommunityIds.First();
            }

            await LoadImages(cached);
        }

        private async Task LoadImages(bool cached)
        {
            if (AppConstants.CommunityIds.Count == 1)
            {
                // With a single community there is no set list to return to, so back stays hidden.
                IsGoBackCanBeVisible = false;
                IsGoBackVisible = false;
            }
            else
            {
                IsGoBackCanBeVisible = true;
                IsGoBackVisible = CurrentCommunityId != null;
            }

            IsLoading = true;
            HaveNoStickers = false;
            // Clearing the list and cancelling every pending FFImageLoading task stops the old
            // tiles from loading into the new view.
            Images = null;
            ImageService.Instance.Cancel(task => true);
            Images = await _memeService.GetAllMemes(CurrentCommunityId, cached, CurrentAccount);
            // Both a null result and an empty list show the no-stickers state.
            if (Images == null || !Images.Any())
            {
                HaveNoStickers = true;
            }
            IsLoading = false;
        }

        private bool _isFirstLoading;
        private bool _haveNoStickers;

        /// <summary>
        /// When the service uses the internet, the current reachability is recorded and a handler
        /// that lasts for the view model's lifetime is subscribed. The first load then runs, and
        /// IsFirstLoading is cleared even if it throws. If the device was offline, a second,
        /// one-shot handler reloads once the network returns.
        /// </summary>
        public async void StartLoad()
        {
            IsFirstLoading = true;
            if (_memeService.UseInternet)
            {
                IsInternetEnable = Resolver.Resolve<IDevice>().Network.InternetConnectionStatus() !=
                               NetworkStatus.NotReachable;
                Resolver.Resolve<IDevice>().Network.ReachabilityChanged += NetworkOnReachabilityChanged1;
            }

            try
            {
                await LoadData(true, !IsInternetEnable);
            }
            finally
            {
                IsFirstLoading = false;
            }

            if (!IsInternetEnable)
            {
                Resolver.Resolve<IDevice>().Network.ReachabilityChanged += NetworkOnReachabilityChanged;
            }
        }

        /// <summary>
        /// It only flags connectivity problems. When the network comes back, it reloads only if the
        /// last load found nothing and no load is running.
        /// </summary>
        private async void NetworkOnReachabilityChanged1(NetworkStatus networkStatus)
        {
            if (networkStatus == NetworkStatus.NotReachable)
            {
                IsHaveConnectivityProblems = true;
            }
            else
            {
                IsHaveConnectivityProblems = false;
                if (HaveNoStickers && !IsLoading)
                {
                    await LoadData(true, false);
                }
            }
        }

        private void NetworkOnReachabilityChanged(NetworkStatus networkStatus)
        {
            IsInternetEnable = networkStatus != NetworkStatus.NotReachable;
            if (IsInternetEnable)
            {
                IsHaveConnectivityProblems = false;
                // The handler unsubscribes on the first reachable status, so the reload happens
                // once; LoadData is not awaited.
                Resolver.Resolve<IDevice>().Network.ReachabilityChanged -= NetworkOnReachabilityChanged;
                LoadData(true, false);
            }
        }

        private void GoBack()
        {
            // Back always drops the current picks first, clearing their highlight through the
            // field.
            foreach(var item in selectedImages)
            {
                item.Item1._isSelected = false;
            }
            selectedImages.Clear();

            if (CurrentCommunityId == null)
            {
                // At the set level, back ends the picker. The picks were just cleared, so
                // ReturnSelection receives an empty array.
                DoneSelection(null);
            }
            else
            {
                // Inside a set, back returns to the set list; clearing CurrentCommunityId starts
                // that reload through its setter.
                CurrentCommunityId = null;
                CurrentAccount = null;
                SelectedImage = null;
            }
        }

        protected virtual void OpenPersonalSetPage()
        {
            // The personal set page shows the back button so the user can return from it.
            IsGoBackVisible = true;
            OnOpenPersonalSetPage?.Invoke(this, EventArgs.Empty);
        }

        private bool _isHaveConnectivityProblems;

        public bool IsHaveConnectivityProblems
        {
            get { return _isHaveConnectivityProblems; }
            set
            {
                if (_isHaveConnectivityProblems == value) return;
                SetProperty(ref _isHaveConnectivityProblems, value);
            }
        }

        private string _connectivyErrorMessage;

        public string ConnectivyErrorMessage
        {
            get { return _connectivyErrorMessage; }
            set
            {
                if (string.Equals(_connectivyErrorMessage, value, StringComparison.Ordinal)) return;
                SetProperty(ref _connectivyErrorMessage, value);
            }
        }

        public bool IsFirstLoading
        {
            get { return _isFirstLoading; }
            set
            {
                if (_isFirstLoading == value) return;

                SetProperty(ref _isFirstLoading, value);
            }
        }

        public bool HaveNoStickers
        {
            get { return _haveNoStickers; }
            set
            {
                if (_haveNoStickers == value) return;

                SetProperty(ref _haveNoStickers, value);
            }
        }

        protected virtual void OnReturnSelection()
        {
            // Subscribers receive the array built by DoneSelection, which is empty when nothing
            // was picked.
            ReturnSelection?.Invoke(this, SeletedImages);
        }
    }
}
