/*
 * Common abstract base that the model classes below inherit from.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models
{
    public abstract class ModelBase
    {
        protected ModelBase() { }
    }
}
