/*
 * Backs a single app bar button that views bind to. Instances are normally built by Create, which
 * resolves the class through the MvvmCross container so that ISharedContext is injected, and then
 * sets every property. IsVisible is derived rather than stored: it uses an explicit value if one
 * was set, otherwise whether PermissionId is 0, and then combines that with CanShow.
 * ProfileImageData subscribes weakly to the shared context the first time it is read, re-raises
 * that context's changes as its own, and Dispose releases the subscription.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;

namespace TalsaTix.Fleet.Core.ViewModels.Common
{
    public sealed class AppBarButtonViewModel : MvxNotifyPropertyChanged, IDisposable
    {
        private readonly ISharedContext _sharedContext;

        /// <summary>
        /// Stays null until ProfileImageData is first read; after that it holds the weak
        /// subscription that Dispose releases.
        /// </summary>
        private IDisposable _profileToken;

        private bool _isEnabled = true;
        /// <summary>
        /// Null means no explicit visibility was given, so IsVisible falls back to the permission
        /// rule.
        /// </summary>
        private bool? _isVisible;
        private AppBarButtonType _type;
        private string _name;
        private ICommand _command;
        private MvxInteraction _action;
        

        public AppBarButtonViewModel(ISharedContext sharedContext)
        {
            _sharedContext = sharedContext;
        }

        public static AppBarButtonViewModel Create(int ordinal,
            AppBarButtonType type,
            AppBarButtonPosition position,
            string name,
            ICommand command = null,
            MvxInteraction interaction = null,
            int permissionId = 0,
            bool isEnabled = true,
            bool canShow = true,
            bool? isVisible = null,
            bool IsCustomView = false)
        {
            // Resolving through the IoC container supplies the ISharedContext constructor
            // argument; a plain new would need it passed in by hand.
            var appBarButtonViewModel = Mvx.IoCConstruct<AppBarButtonViewModel>();

            appBarButtonViewModel.Ordinal = ordinal;
            appBarButtonViewModel.Type = type;
            appBarButtonViewModel.Position = position;
            appBarButtonViewModel.Name = name;
            appBarButtonViewModel.Command = command;
            appBarButtonViewModel.Interaction = interaction;
            appBarButtonViewModel.PermissionId = permissionId;
            appBarButtonViewModel.IsEnabled = isEnabled;
            appBarButtonViewModel.IsCustomView = IsCustomView;
            appBarButtonViewModel.CanShow = canShow;
            // Only an explicit argument is stored, so leaving isVisible null keeps the
            // permission-based default.
            if (isVisible != null)
                appBarButtonViewModel.IsVisible = isVisible.GetValueOrDefault();

            return appBarButtonViewModel;
        }

        public bool IsVisible
        {
            // With PermissionId 0 and no explicit value, the result is true, provided CanShow is
            // true. A nonzero PermissionId hides the button unless IsVisible was set to true.
            // CanShow false hides it in every case.
            get => _isVisible.GetValueOrDefault(PermissionId == 0) && CanShow;
            set => SetProperty(ref _isVisible, value);
        }

        public AppBarButtonType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        /// <summary>
        /// These five properties raise no change notification and can be set only inside this
        /// class, so a button's slot, permission and custom-view flag stay fixed once Create
        /// returns.
        /// </summary>
        public AppBarButtonPosition Position { get; private set; }

        public int PermissionId { get; private set; }

        public int Ordinal { get; private set; }

        public bool CanShow { get; private set; }

        public bool IsCustomView { get; private set; }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public ICommand Command
        {
            get => _command;
            set => SetProperty(ref _command, value);
        }

        public MvxInteraction Interaction
        {
            get => _action;
            set => SetProperty(ref _action, value);
        }

        public byte[] ProfileImageData
        {
            get
            {
                // The subscription is created lazily, so a button whose image is never bound never
                // listens to the shared context.
                if (_profileToken == null)
                    _profileToken = _sharedContext.WeakSubscribe(nameof(_sharedContext.ProfileImageData),
                        ProfileChangePropertyChanged);

                return _sharedContext.ProfileImageData;
            }
        }

        private void ProfileChangePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Tells bindings to read the image again whenever the shared context reports a new
            // one.
            RaisePropertyChanged(nameof(ProfileImageData));
        }

        public void Dispose()
        {
            // The null-conditional covers a button whose image was never read and so never
            // subscribed.
            _profileToken?.Dispose();
        }
    }
}
