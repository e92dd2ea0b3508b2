/*
 * Routes a tap on a main-menu button down one of three paths, checked in order. A label matching
 * the translated "More" raises MoreItemSelected. A Scheme starting with CurrentAppScheme raises
 * CurrentAppSelected. Any other non-blank Scheme is opened through the platform launcher, and
 * AppNotInstalled is raised if that fails.
 */
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.Mobile.MainMenu;

public partial class MenuAppButton : IconButton
{
    private System.Windows.Input.ICommand _goToAppCommand;
    
    public MenuAppButton()
    {
        InitializeComponent();
    }

    public event EventHandler AppNotInstalled;
    public event EventHandler MoreItemSelected;
    public event EventHandler CurrentAppSelected;

    public System.Windows.Input.ICommand GoToAppCommand
    {
        get
        {
            // The command is built on first access and then reused, and each run awaits GoToApp.
            return _goToAppCommand ?? (_goToAppCommand = new Command(async () => { await GoToApp(); }));
        }
    }

    public string Scheme { get; set; }
    public string CurrentAppScheme { get; set; }
    
    private static string MoreWording
    {
        get
        {
            var languageService = ServiceLocator.Get<ILanguageService>();
            // When the locator returns null, the untranslated word is used, so an English label
            // still matches.
            return languageService != null ? languageService.Translate("More") : "More";
        }
    }

    private async Task GoToApp()
    {
        // Uses an exact, case-sensitive comparison against the current language's text, re-read on
        // every tap.
        if (LabelText.Equals(MoreWording))
        {
            MoreItemSelected?.Invoke(this, new EventArgs());
            return;
        }
        
        if (!string.IsNullOrWhiteSpace(CurrentAppScheme) && Scheme != null && Scheme.StartsWith(CurrentAppScheme))
        {
            CurrentAppSelected?.Invoke(this, new EventArgs());
            return;
        }
        
        // A blank Scheme ends the tap silently, without raising any event.
        if (!string.IsNullOrWhiteSpace(Scheme))
        {
            
            bool isSuccess;
            try
            {
                // A malformed Scheme, any other failure, or a false result reports the app as
                // not installed.
                isSuccess = await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(Scheme);
            }
            catch (UriFormatException)
            {
                isSuccess = false;
            }
            catch (Exception)
            {
                isSuccess = false;
            }

            if (!isSuccess)
            {
                AppNotInstalled?.Invoke(this, new EventArgs());
            }
        }
    }
}
