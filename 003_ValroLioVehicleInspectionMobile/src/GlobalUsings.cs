global using System.Globalization;
global using Microsoft.Extensions.Logging;
global using ValroLio.VehicleInspection.Api.Shared.Dto;
global using ValroLio.VehicleInspection.Mobile.Data;
global using ValroLio.VehicleInspection.Mobile.Extensions;
global using ValroLio.VehicleInspection.Mobile.Models;
