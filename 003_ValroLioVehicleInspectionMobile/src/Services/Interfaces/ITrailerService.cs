using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// Asynchronous event handler signature whose Task lets the raiser await each handler. The
/// contravariant TEventArgs lets a handler written for a base argument type subscribe to events
/// raising a derived one.
/// </summary>
public delegate Task SelectedTrailersChangedAsync<in TEventArgs>(object sender, TEventArgs e);

/// <summary>
/// Defines the trailer organized service.
/// </summary>
public interface ITrailerService
{
    #region Methods
    /// <summary>
    /// Gets the trailer by its Id.
    /// </summary>
    /// <param name="assetId">The trailer's Id.</param>
    /// <returns>The found <see cref="TrailerModel"/> or no if it wasn't found</returns>
    Task<TrailerModel> GetTrailerByAssetId(long assetId);
    
    /// <summary>
    /// Gets the trailer by its description.
    /// </summary>
    /// <param name="description">The description.</param>
    /// <returns>The found <see cref="TrailerModel"/> or no if it wasn't found.</returns>
    Task<TrailerModel> GetTrailerByDescription(string description);

    /// <summary>
    /// Saves the local LiteDb trailer data.
    /// </summary>
    /// <param name="trailer">
    /// The trailer model whose data will be persisted.
    /// </param>
    /// <returns>An awaitable task.</returns>
    Task SaveTrailer(TrailerModel trailer);

    /// <summary>
    /// Gets the trailers.
    /// </summary>
    /// <param name="orgId">The org id.</param>
    /// <param name="siteId">The site id</param>
    /// <param name="refresh">Refreshes whether to refresh.</param>
    /// <param name="onCompleted">Action to be performed when the action completes.</param>
    void GetTrailers(long orgId, long? siteId, Func<List<TrailerModel>, Task> refresh, Action onCompleted = null);

    /// <summary>
    /// Creates an unmanaged trailer based on the specified description.
    /// </summary>
    /// <param name="description">The description.</param>
    /// <param name="orgId">The org id.</param>
    /// <returns>The trailer and an indicator of whether an existing one was found.</returns>
    Task<(TrailerModel Trailer, bool AlreadyExists)> CreateUnmanagedTrailer(string description, long orgId);
    #endregion
}
