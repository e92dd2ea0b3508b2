using TalsaTix.Fleet.Common.Enums;
using System;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard
{
	/// <summary>
	/// View model for a data-driven widget header button. To create instances, use the Create static method which will first load from the IoC container and set properties accordingly before returning the instance.
	/// </summary>
	public sealed class WidgetHeaderButtonViewModel : MvxNotifyPropertyChanged,
		  IDisposable
	{
		private readonly IDisposable profileToken;
		private bool? isVisible;
		private WidgetHeaderButtonType type;
		private string name;
		private ICommand command;
		private MvxInteraction action;
		private bool isEnabled = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="WidgetHeaderButtonViewModel"/> class.
		/// </summary>
		public WidgetHeaderButtonViewModel()
		{
		}

		/// <summary>
		/// Creates the specified ordinal.
		/// </summary>
		/// <param name="ordinal">The ordinal.</param>
		/// <param name="type">The type.</param>
		/// <param name="position">The position.</param>
		/// <param name="name">The name.</param>
		/// <param name="command">The command.</param>
		/// <param name="interaction">The interaction.</param>
		/// <param name="permissionId">The permission identifier.</param>
		/// <param name="enabled">if set to <c>true</c> [enabled].</param>
		/// <param name="canShow">if set to <c>true</c> [can show].</param>
		/// <param name="isVisible">if set to <c>true</c> [is visible].</param>
		/// <returns>The data bindable <see cref="WidgetHeaderButtonViewModel"/>.</returns>
		public static WidgetHeaderButtonViewModel Create(
			int ordinal,
			WidgetHeaderButtonType type,
			AppBarButtonPosition position,
			string name,
			ICommand command = null,
			MvxInteraction interaction = null,
			string permissionId = null,
			bool enabled = true,
			bool canShow = true,
			bool? isVisible = null)
		{
			// This is built through the IoC container so that registered dependencies are
			// injected, then configured here.
			WidgetHeaderButtonViewModel viewModel =
				Mvx.IoCConstruct<WidgetHeaderButtonViewModel>();

			viewModel.Ordinal = ordinal;
			viewModel.Type = type;
			viewModel.Position = position;
			viewModel.Name = name;
			viewModel.Command = command;
			viewModel.Interaction = interaction;
			viewModel.PermissionId = permissionId;
			viewModel.IsEnabled = enabled;
			viewModel.CanShow = canShow;
			// An explicit visibility is stored only when supplied. Otherwise IsVisible falls back
			// to the rule based on permission and CanShow.
			if (isVisible.HasValue)
			{
				viewModel.IsVisible = isVisible ?? false;
			}

			return viewModel;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is visible.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
		/// </value>
		public bool IsVisible
		{
			// With no explicit value, the button is visible only when it has no PermissionId.
			// CanShow false always hides it, even when IsVisible was set to true.
			get => (this.isVisible ?? string.IsNullOrWhiteSpace(this.PermissionId)) && this.CanShow;
			set => this.SetProperty(ref this.isVisible, value);
		}

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>
		/// The type.
		/// </value>
		public WidgetHeaderButtonType Type
		{
			get => this.type;
			set => this.SetProperty(ref this.type, value);
		}

		/// <summary>
		/// Gets the position.
		/// </summary>
		/// <value>
		/// The position.
		/// </value>
		public AppBarButtonPosition Position { get; private set; }

		/// <summary>
		/// Gets the permission identifier.
		/// </summary>
		/// <value>
		/// The permission identifier.
		/// </value>
		public string PermissionId { get; private set; }

		/// <summary>
		/// Gets the ordinal.
		/// </summary>
		/// <value>
		/// The ordinal.
		/// </value>
		public int Ordinal { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance can show.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can show; otherwise, <c>false</c>.
		/// </value>
		public bool CanShow { get; private set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name
		{
			get => this.name;
			set => this.SetProperty(ref this.name, value);
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="WidgetHeaderButtonViewModel"/> is enabled.
		/// </summary>
		/// <value>
		///   <c>true</c> if enabled; otherwise, <c>false</c>.
		/// </value>
		public bool IsEnabled
		{
			get => this.isEnabled;
			set => this.SetProperty(ref this.isEnabled, value);
		}

		/// <summary>
		/// Gets or sets the command.
		/// </summary>
		/// <value>
		/// The command.
		/// </value>
		public ICommand Command
		{
			get => this.command;
			set => this.SetProperty(ref this.command, value);
		}

		/// <summary>
		/// Gets or sets the interaction.
		/// </summary>
		/// <value>
		/// The interaction.
		/// </value>
		public MvxInteraction Interaction
		{
			get => this.action;
			set => this.SetProperty(ref this.action, value);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			// profileToken is never assigned here, so this does nothing unless something else sets
			// it.
			this.profileToken?.Dispose();
		}
	}
}
