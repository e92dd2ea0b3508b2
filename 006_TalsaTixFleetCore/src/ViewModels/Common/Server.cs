/*
 * Wraps a server environment as a selectable settings-list entry whose Name and Label read and
 * write through to the wrapped model.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Common
{
	public class Server : MvxViewModel, ISettingListitem
	{
    	private bool _isSelected;

		public Server(ModelServerEnvironment serverEnvironment)
		{
			ServerEnvironment = serverEnvironment;
		}

		/// <summary>
		/// Only this property raises change notification, so a bound list refreshes its checkmark
		/// when selection moves.
		/// </summary>
		public bool IsSelected
		{
			get => _isSelected;
            set
			{
				 _isSelected = value;
				 RaisePropertyChanged(() => IsSelected);
			} 
		}

		/// <summary>
		/// Setting Name or Label edits the shared ServerEnvironment object itself.
		/// </summary>
		public string Name
		{
			get => ServerEnvironment.Name;
            set => ServerEnvironment.Name = value;
		}

		public string Label
		{
			get => ServerEnvironment
                .FriendlyName;
            set => ServerEnvironment
                .FriendlyName = value;
		}

		public ModelServerEnvironment ServerEnvironment { get; set; }

	}
}
