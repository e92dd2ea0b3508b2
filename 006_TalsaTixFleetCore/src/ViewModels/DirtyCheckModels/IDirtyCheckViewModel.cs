/*
 * Contract for a view model whose edits can be detected. It supplies a check model, a save
 * command, a command to confirm losing changes, and app bar buttons.
 */
using TalsaTix.Fleet.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    public interface IDirtyCheckViewModel
    {
        BaseDirtyCheckModel FetchCheckModel();

        IMvxAsyncCommand SaveCommand { get; }
        IMvxAsyncCommand ConfirmLoseChangesCommand { get; }
        MvxObservableCollection<AppBarButtonViewModel> AppBarButtons { get; }

        /// <summary>
        /// Read-only to consumers.
        /// </summary>
        bool IsDirty { get; }
    }
}
