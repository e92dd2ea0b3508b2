/*
 * Trip row contract with settable identity fields plus get-only formatted strings for times,
 * distance, speed, odometer, fuel and addresses that views bind to.
 */
using TalsaTix.Fleet.Core.ViewModels.Maps;
using System;

namespace TalsaTix.Fleet.Core
{
    public interface ITripBaseModel
    {
        long TripId { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string AssociatedName { get; set; }
        bool IsDriver { get; set; }

        /// <summary>
        /// The display members are read-only in this contract, so implementers derive them from
        /// their own data instead of having binders set them.
        /// </summary>
        string StartTime { get; }

        string EndTime { get; }

        string TripStartTime { get; }

        string TripEndTime { get; }

        string TripStartTimeLabel { get; }

        string TripEndTimeLabel { get; }

        string DisplayDistance { get; }

        string DisplayMaxSpeed { get; }

        string DisplayOdometer { get; }

        string DisplayFuelConsumption { get; }

        string StartAddress { get; }

        string EndAddress { get; }

        string ImageUrl { get; set; }

        string MovementStatus { get; set; }

        String Duration { get; set; }

        //Indicates the Parent mapviewmodel
        MapViewModel ParentMapViewModel{ get; set; }
        
    }
}
