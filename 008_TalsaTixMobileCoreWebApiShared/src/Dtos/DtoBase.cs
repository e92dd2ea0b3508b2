/*
 * Abstract root of the DTOs here; its constructor runs a private, empty initialisation step before
 * any derived constructor body runs.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos
{
    [Serializable]
    public abstract class DtoBase
    {
        protected DtoBase()
        {
            Initialise();
        }

        private void Initialise()
        {
        }
    }
}
