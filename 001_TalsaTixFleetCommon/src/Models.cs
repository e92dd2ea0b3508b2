/*
 * Holds small enums shared across the app for compass directions, movement, ignition, platforms,
 * serializable model kinds, share kinds and event kinds.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Fleet.Common
{
    public enum Direction
    {
        N,
        S,
        W,
        E,
        NW,
        NNE,
        NNW,
        NE,
        SE,
        SSE,
        SW,
        SSW
    }

    public enum MovingStatus
    {
        NotMoving,
        Unknown,
        Moving,
        /// <summary>
        /// GreenSpeed equals Moving (2) and Parked equals NotMoving (0), so a switch cannot list
        /// both names of a pair.
        /// </summary>
        GreenSpeed = Moving,
        Parked = NotMoving,
        Stopped = 3
    }

    public enum IgnitionStatus
    {
        Unknown,
        On,
        Off
    }

    public enum PlatformType
    {
        /// <summary>
        /// Numbering starts at 1, so a default PlatformType of 0 matches no member.
        /// </summary>
        iOS = 1,
        Android = 2,
        Mobile = 3
    }

    [Serializable]
    public enum ModelType
    {
        Organisation,
        Site,
        Driver,
        Asset,
        Event,
        Trip,
        Position
    }

    public enum ShareType
    {
        AssetCurrentPosition,
        DriverCurrentPosition,
        TripStartOrEnd,
        TripEvent
    }

    public enum EventType
    {
        IgnitionOn,
        HarshAcceleration,
        HarshBraking,
        Default
    }
}
