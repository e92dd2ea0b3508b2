using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Mobile.Preferences
{
    /// <summary>
    /// This preference is used to save the settings for the maintenance module
    /// </summary>
    public class MaintenanceSettings
    {
        #region Properties

        /// <summary>
        /// Represents the organisation identifier
        /// </summary>
        public long OrganisationId { get; set; }

        /// <summary>
        /// While false, allows repairs to be resolved on all status transitions
        /// this applies to supervisors/managers with pairing mobile app, or desktop app users
        /// Defect resolution for repairs will be available on the maintenance status page
        /// Write to Database
        /// Applies to faults only
        /// </summary>
        public bool ResolveOnMaintenanceStatus { get; set; }

        /// <summary>
        /// Allows repairs to be resolved on mobile
        /// this applies to supervisors/managers with pairing mobile app, or desktop app users
        /// Defect resolution for repairs will be available directly in the inspection 
        /// if not on the maintenance status page
        /// When <c>ResolveOnMaintenanceStatus</c> is true, this will have no effect and the 
        /// resolution will happen on the maintenance status page
        /// Write to Database
        /// Applies to faults only and when <c>OnlyAllowApprovedResolveMobile => false</c>
        /// </summary>
        public bool ResolveOnMobile { get; set; }

        /// <summary>
        /// A repair is resolved after inspection SubmitDateTimeUTC of the first inspection where the
        /// replacment fault information matches the repair fault information
        /// Applies to faults only and when <c>OnlyAllowApprovedResolveMobile => false</c>
        /// </summary>
        public bool ResolveByInspection { get; set; }

        /// <summary>
        /// When true, if a non approved repair has a new fault inspected then the repair will be approved
        /// Applies to faults only
        /// </summary>
        public bool ApprovePreviousRepairs { get; set; }  

        /// <summary>
        /// Setting to determine if the comments should be left required or optional
        /// </summary>
        public CommentRequirement CommentRequirement { get; set; }

        /// <summary>
        /// Setting to determine if photos should be allowed, left optional, or required
        /// </summary>
        public PhotoRequirement PhotoRequirement { get; set; }

        /// <summary>
        /// Setting to determine if the user is required to enter their name to complete an inspection
        /// </summary>
        public bool RequireSignature { get; set; }

        /// <summary>
        /// Setting to determine if the supervisor should have the opportunity to report a vehicle inspection
        /// from the vehicle inspection module
        /// </summary>
        public bool ReportToSupervisor { get; set; }

        /// <summary>
        /// The history period of inspections to return on API requests
        /// </summary>
        public InspectionHistoryPeriod InspectionHistoryPeriod { get; set; }

        /// <summary>
        /// Determines if unmanaged assets can be added ad-hoc while performing an inspection
        /// </summary>
        public bool AddUnmanagedAssets { get; set; }
        #endregion
    }
}
