namespace TalsaTix.Core.Entities;

/// <summary>
/// Names for the people domain: roles, identifier types, classifications and sources.
/// </summary>
public static class PeopleDomain
{
    /// <summary>  
    /// Represents the constant name used to identify the domain entity or context in the system.  
    /// </summary>  
    public const string Name = "People";

    /// <summary>  
    /// Acts as a namespace containing constant identifiers  used to distinguish people or entities in the domain model.  
    /// </summary>  
    public static class EntityTypeOrRole
    {
        /// <summary>  
        /// Specifies the contact role or type for a person entity.  
        /// </summary>  
        public const string Contact = nameof(Contact);

        /// <summary>  
        /// Specifies the driver role or type for a person entity.  
        /// </summary>  
        public const string Driver = nameof(Driver);

        /// <summary>  
        /// Specifies the co-driver role or type for a person entity.  
        /// </summary>  
        public const string CoDriver = nameof(CoDriver);

        /// <summary>  
        /// Specifies the passenger role or type for a person entity.  
        /// </summary>  
        public const string Passenger = nameof(Passenger);

        /// <summary>  
        /// Specifies the hours of service (HOS) driver role or type.  
        /// </summary>  
        public const string HOSDriver = nameof(HOSDriver);
    }

    /// <summary>
    /// Types of identifier a person can hold and how each is classified.
    /// </summary>
    public static class Identifiers
    {
        /// <summary>  
        /// Contains constants representing various identifier types and classification constants used in identification, contact, and profile domains.  
        /// </summary>  
        public static class TypeOrRole
        {
            /// <summary>  
            /// Represents the constant value for Identification.  
            /// </summary>  
            public const string Identification = nameof(Identification);

            /// <summary>  
            /// Represents the constant value for Email.  
            /// </summary>  
            public const string Email = nameof(Email);

            /// <summary>  
            /// Represents the constant value for Phone.  
            /// </summary>  
            public const string Phone = nameof(Phone);

            /// <summary>  
            /// Represents the constant value for Address.  
            /// </summary>  
            public const string Address = nameof(Address);

            /// <summary>  
            /// Represents the constant value for Location.  
            /// </summary>  
            public const string Location = nameof(Location);

            /// <summary>  
            /// Represents the constant value for Social Profile.  
            /// </summary>  
            public const string Social_Profile = "Social Profile";

            /// <summary>  
            /// Represents the constant value for Date.  
            /// </summary>  
            public const string Date = nameof(Date);

            /// <summary>  
            /// Represents the constant value for Custom.  
            /// </summary>  
            public const string Custom = nameof(Custom);

            /// <summary>  
            /// Represents the constant value for Mobile Device Token.  
            /// </summary>  
            public const string MobileDeviceToken = "Mobile Device Token";
        }

        /// <summary>
        /// Some values in this class and its nested classes contain spaces, e.g. "ID Number", so
        /// they do not match their member names.
        /// </summary>
        public static class Classification
        {
            /// <summary>  
            /// Contains constant classification values used to distinguish different types of identifiers in the people domain.  
            /// </summary>  
            public const string Mobile = nameof(Mobile);

            /// <summary>  
            /// Represents the constant value for Home.  
            /// </summary>  
            public const string Home = nameof(Home);

            /// <summary>  
            /// Represents the constant value for Work.  
            /// </summary>  
            public const string Work = nameof(Work);

            /// <summary>  
            /// Represents the constant value for Public.  
            /// </summary>  
            public const string Public = nameof(Public);

            /// <summary>  
            /// Represents the constant value for Private.  
            /// </summary>  
            public const string Private = nameof(Private);

            /// <summary>  
            /// Represents the constant value for Personal.  
            /// </summary>  
            public const string Personal = nameof(Personal);

            /// <summary>  
            /// Represents the constant value for Other.  
            /// </summary>  
            public const string Other = nameof(Other);

            /// <summary>
            /// Sub-classes of the Identification identifier type.
            /// </summary>
            public static class Identification
            {
                /// <summary>  
                /// Contains constant string values representing various identification types used to classify identifiers within the people domain.  
                /// </summary>  
                public const string ID_Number = "ID Number";

                /// <summary>  
                /// Represents the constant value for Identity Card.  
                /// </summary> 
                public const string Identity_Card = "Identity Card";

                /// <summary>  
                /// Represents the constant value for Military ID Card.  
                /// </summary> 
                public const string Military_ID_Card = "Military ID Card";

                /// <summary>  
                /// Represents the constant value for Passport.  
                /// </summary> 
                public const string Passport = nameof(Passport);

                /// <summary>  
                /// Represents the constant value for Social Security Number.  
                /// </summary> 
                public const string Social_Security_Number = "Social Security Number";

                /// <summary>  
                /// Represents the constant value for Driver License, typically used to classify a driver’s license identification type within the people domain.  
                /// </summary>  
                public const string Driver_License = "Driver License";
            }

            /// <summary>
            /// Sub-classes of the Social Profile identifier type; the Microsoft Teams value
            /// contains a space.
            /// </summary>
            public static class SocialProfile
            {
                /// <summary>  
                /// Contains constant values representing social profile identifiers used within the people domain model.  
                /// </summary>  
                public const string Twitter = nameof(Twitter);

                /// <summary>  
                /// Represents the WeChat social profile identifier constant.  
                /// </summary>  
                public const string WeChat = nameof(WeChat);

                /// <summary>  
                /// Represents the Facebook social profile identifier constant.  
                /// </summary>  
                public const string Facebook = nameof(Facebook);

                /// <summary>  
                /// Represents the Skype social profile identifier constant.  
                /// </summary>  
                public const string Skype = nameof(Skype);

                /// <summary>  
                /// Represents the WhatsApp social profile identifier constant.  
                /// </summary>  
                public const string WhatsApp = nameof(WhatsApp);

                /// <summary>  
                /// Represents the Instagram social profile identifier constant.  
                /// </summary>  
                public const string Instagram = nameof(Instagram);

                /// <summary>  
                /// Represents the Telegram social profile identifier constant, used to classify a person's social profile identifier as Telegram within the people domain.  
                /// </summary>  
                public const string Telegram = nameof(Telegram);

                /// <summary>  
                /// Represents the Social Profile Identifier constant for Slack.  
                /// </summary>  
                public const string Slack = nameof(Slack);

                /// <summary>  
                /// Represents the Social Profile Identifier for Microsoft Teams.  
                /// </summary>  
                public const string Microsoft_Teams = "Microsoft Teams";
            }

            /// <summary>
            /// Sub-classes of the Mobile Device Token type.
            /// </summary>
            public static class MobileDeviceToken
            {
                /// <summary>  
                /// Contains constants representing the token types for mobile device identification.  
                /// </summary>  
                public const string Android = nameof(Android);

                /// <summary>  
                /// Represents the iOS mobile device token. This constant is used to identify the type of mobile device token for iOS devices within the people domain.  
                /// </summary>  
                public const string iOS = nameof(iOS);
            }
        }
    }

    /// <summary>
    /// Where a person's native identifier is read from.
    /// </summary>
    public static class NativeIdentifierSource
    {
        /// <summary>  
        /// Specifies the source type for native identifiers, indicating the identifier originates from a code plug.  
        /// </summary>  
        public const string CodePlug = nameof(CodePlug);

        /// <summary>  
        /// Represents the constant value for SmartCard.  
        /// </summary>  
        public const string SmartCard = nameof(SmartCard);

        /// <summary>  
        /// Represents the constant value for TouchKey.  
        /// </summary>  
        public const string TouchKey = nameof(TouchKey);

        /// <summary>  
        /// Constant value representing the Remote option, used to indicate remote access or remote identification source.  
        /// </summary>  
        public const string Remote = nameof(Remote);
    }

    /// <summary>
    /// When a trip classification notification is sent.
    /// </summary>
    public static class TripClassificationNotificationType
    {
        /// <summary>  
        /// Contains constant string values representing notification types for classifying trip events.  
        /// </summary>  
        public const string AfterTrip = nameof(AfterTrip);

        /// <summary>  
        /// Represents the notification type constant for events triggered at a specified time after a trip.  
        /// </summary>  
        public const string SpecifiedTime = nameof(SpecifiedTime);
    }
}
