/*
 * Extension methods turn session DTOs into client models, copying base fields through ToBaseModel
 * and then the session details. The system-user converter nests the session and user conversions
 * inside one result.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions;
using System;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    public static class SessionConverters
    {
        public static ModelSession ToModel(this DtoSession dto)
        {
            if (dto is null)
            {
                return null;
            }
            var model = dto.ToBaseModel<ModelSession, DtoSession>();
            model.Status = dto.Status;
            model.UserName = dto.UserName;
            model.AccountId = dto.AccountId;
            model.SessionToken = dto.SessionToken;
            return model;
        }

        /// <summary>
        /// Unlike the DtoSession converter, this one has no null check on its input.
        /// </summary>
        public static ModelSystemUserSession ToModel(this DtoSystemUserSession dto)
        {
            var model = dto.ToBaseModel<ModelSystemUserSession, DtoSystemUserSession>();
            model.Session = dto.Session.ToModel();
            model.SystemUser = dto.SystemUser.ToModel();
            model.SystemUserType = dto.SystemUserType.ByteToEnum<CoreEnums.SystemUserType>();
            model.MustChooseOrg = dto.MustChooseOrg;
            // The string form wins when it parses, ignoring case and accepting numeric strings.
            // Otherwise the byte-based value set above remains.
            if (Enum.TryParse(dto.SystemUserTypeString, true, out CoreEnums.SystemUserType systemUserType))
            {
                model.SystemUserType = systemUserType;
            }
            return model;
        }
    }
}
