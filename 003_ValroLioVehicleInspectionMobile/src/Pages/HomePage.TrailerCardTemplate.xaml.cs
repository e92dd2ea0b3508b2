/*
 * Gives HomePage one shared DataTemplate that produces a new TrailerCardWithRemove view each time
 * an item view is needed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LiteDB;
using Microsoft.Extensions.Options;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Authentication;
using ValroLio.Mobile.Authentication.Services;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core;
using ValroLio.Mobile.Data;
using ValroLio.Mobile.Languaging;
using ValroLio.Mobile.MainMenu.Services;
using ValroLio.VehicleInspection.Mobile.Services;
using Microsoft.Maui.Devices.Sensors;
using System.Text.Json;
using Mopups.Services;
using TrailerCardWithRemove = ValroLio.VehicleInspection.Mobile.Controls.TrailerCardWithRemove;

namespace ValroLio.VehicleInspection.Mobile.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomePage : ContentView
{
    /// <summary>
    /// Being static, this single template is shared by every HomePage instance, but its factory
    /// lambda runs on each CreateContent call, so each item gets its own TrailerCardWithRemove
    /// rather than one view reused across items.
    /// </summary>
    private static readonly DataTemplate TrailerCardTemplate = new DataTemplate(() => new TrailerCardWithRemove());
}
