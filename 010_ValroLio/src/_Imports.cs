global using Microsoft.Extensions.DependencyInjection;
global using ValroLio.Config.Models;
global using ValroLio.Core.Extensions;
global using ValroLio.Mobile.MainMenu.Configuration;
global using ValroLio.Mobile.MainMenu.Constants;
