/*
 * Contract for favourite items, exposing a settable name and numeric id.
 */
using System;
using TalsaTix.Fleet.Core.ViewModels.Favourites;

namespace TalsaTix.Fleet.Core
{
    public interface IFavourite
    {
        String Name { get; set; }
        long Id { get; set; }
    }
}
