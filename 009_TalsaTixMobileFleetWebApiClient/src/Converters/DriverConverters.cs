/*
 * Converts driver DTOs and site-to-driver groupings from the web API into client models. Each
 * ToModel returns null for null input, starts from the ToBaseModel object and copies fields onto
 * it. Each list converter returns an empty list for null or empty input and skips items that
 * convert to null.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Drivers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    public static class DriverConverters
    {
        public static ModelDriver ToModel(this DtoDriver dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelDriver, DtoDriver>();

            model.Id = dto.Id;
            model.OrgId = dto.OrgId;
            model.SiteIdCollection = dto.SiteIdCollection;
            model.SiteId = dto.SiteId;
            model.Name = dto.Name;
            model.ImageUrl = dto.ImageUrl;
            model.EmployeeNumber = dto.EmployeeNumber;
            // FmDriverId goes through ToEmptyString from the shared extensions, unlike the other
            // fields, which are assigned as they are.
            model.FmDriverId = dto.FmDriverId.ToEmptyString();

            return model;
        }

        public static List<ModelDriver> ToModelCollection(this List<DtoDriver> dtoList)
        {
            var modelList = new List<ModelDriver>();

            // The Count check only short-circuits the loop; an empty list would give the same
            // empty result without it.
            if (dtoList == null || dtoList.Count == 0) return modelList;

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.Add(model);
                }
            }

            return modelList;
        }

        /// <summary>
        /// The result pairs a site id with its driver ids, and DriverIdCollection is assigned
        /// straight from the DTO without any per-item conversion.
        /// </summary>
        public static ModelSiteDriverCollection ToModel(this DtoSiteDriverCollection dto)
        {
            if (dto == null) return null;

            var model = dto.ToBaseModel<ModelSiteDriverCollection, DtoSiteDriverCollection>();

            model.SiteId = dto.SiteId;
            model.DriverIdCollection = dto.DriverIdCollection;

            return model;
        }

        public static List<ModelSiteDriverCollection> ToModelCollection(this List<DtoSiteDriverCollection> dtoList)
        {
            var modelList = new List<ModelSiteDriverCollection>();

            // This uses the same null-or-empty shortcut and null skipping as the driver list
            // converter above.
            if (dtoList == null || dtoList.Count == 0) return modelList;

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();

                if (model != null)
                {
                    modelList.Add(model);
                }
            }

            return modelList;
        }
    }
}
