/*
 * Extension methods that turn a request DTO into a new, empty DTO of the chosen type and build an
 * identifier string from a device token. No fields are copied from the request.
 */
using System;
using System.Text.RegularExpressions;

using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Device;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Converters
{
    /// <summary>
    /// Extension methods for converting Request Dtos to Dtos and building identifiers.
    /// </summary>
    public static class BaseConverters
    {
        public static TD ToBaseDto<TD, TR>(this TR request)
            where TD : Dtos.DtoBase, new()
            where TR : DtoRequestBase
        {
            if (request == null)
            {
                // A null request gives null for class types.
                return default(TD);
            }

            return new TD();
        }

        public static string ToIdentifier(this DtoDeviceToken dto)
        {
            // Strips every character that is not a letter, digit or space. Application "app.1",
            // key "K-9" and account 42 give "app1K942".
            Regex rgx = new Regex("(?:[^a-z0-9 ]|(?<=['\"])s)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

            return rgx.Replace(dto.ApplicationId + dto.DeviceKey + dto.AccountId.ToString(), string.Empty);
        }
    }
}
