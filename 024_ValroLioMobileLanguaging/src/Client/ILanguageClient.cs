/*
 * Gives callers access to the repository that fetches language data.
 */
using ValroLio.Mobile.Languaging.Repositories;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.Mobile.Languaging.Client
{
    public interface ILanguageClient
    {
        ILanguageRepository LanguageRepository { get; }
    }
}
