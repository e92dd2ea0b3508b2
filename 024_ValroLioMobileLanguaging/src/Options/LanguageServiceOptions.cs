/*
 * Holds one option, a module name, in a plain backing field with no validation or default.
 */
namespace ValroLio.Mobile.Languaging.Options
{
    public class LanguageServiceOptions
    {
        private string _moduleName;
        public string ModuleName
        {
            get 
            { 
                return _moduleName; 
            }
            set 
            {
                _moduleName = value; 
            }
        }
    }
}
