/*
 * Holds the Devices domain name and string constants for device entity types or roles. Most values
 * come from nameof, so each equals its member name and renaming a member changes the string it
 * stands for.
 */
namespace TalsaTix.Core.Entities;

public static class DevicesDomain
{
    public const string Name = "Devices";

    public static class EntityTypeOrRole
    {
        /// <summary>
        /// Same value as the Beacon constant in AssetsDomain.
        /// </summary>
        public const string Beacon = nameof(Beacon);
        public const string Calamp = nameof(Calamp);
        /// <summary>
        /// Unlike most members, this value is the literal "FM", not the member name "Fm", so a
        /// match on this string needs the upper-case form.
        /// </summary>
        public const string Fm = "FM";
        public const string G52Solar = nameof(G52Solar);
        public const string TalsaTix2000 = nameof(TalsaTix2000);
        public const string TalsaTix3000 = nameof(TalsaTix3000);
        public const string TalsaTix4000 = nameof(TalsaTix4000);
        public const string TalsaTix6000 = nameof(TalsaTix6000);
        public const string Teltonika = nameof(Teltonika);
        public const string TDI = nameof(TDI);
        public const string Scania = nameof(Scania);
        public const string Ford = nameof(Ford);
        public const string Hino = nameof(Hino);
        public const string Streamax = nameof(Streamax);
        public const string Navistar = nameof(Navistar);
        public const string Stellantis = nameof(Stellantis);
        public const string AEMP = nameof(AEMP);
        public const string VTES = nameof(VTES);
        public const string CELLOCATOR = nameof(CELLOCATOR);
        public const string GM = nameof(GM);
        public const string Aptiv = nameof(Aptiv);
        public const string Flespi = nameof(Flespi);
        public const string CANiQMM = nameof(CANiQMM);
        public const string CANiQMX = nameof(CANiQMX);
        public const string Geotab = nameof(Geotab);
        public const string DefinitionEventId = nameof(DefinitionEventId);
    }
}
