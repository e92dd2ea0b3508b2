using TalsaTix.Fleet.Core.ViewModels.Common;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard
{
	public static class WidgetHeaderButtonViewModelExtensions
	{
		/// <summary>
		/// Creates the back button.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		/// <returns>The back <see cref="AppBarButtonViewModel"/>.</returns>
		public static AppBarButtonViewModel CreateBackButton(this ITalsatixViewModel viewModel)
		{
			return AppBarButtonViewModelExtensions.CreateBackButton(viewModel);
		}

		/// <summary>
		/// Converts to tag.
		/// </summary>
		/// <param name="buttonViewModel">The button view model.</param>
		/// <returns>An int combining the button position and ordinal</returns>
		public static int ToTag(this WidgetHeaderButtonViewModel buttonViewModel)
			=> int.Parse(string.Format("{0}{1}", (int)buttonViewModel.Position, buttonViewModel.Ordinal));
	}
}
