/*
 * Checks that strokes drawn on a DrawingView bound to the view model's lines enable submit and can
 * be cleared. On submit the signature is written as a file of polylines, its path is stored on the
 * current inspection in preferences, and the page pops. The media fake writes the bytes into a
 * temporary folder so the file can be read back.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.Logging.Abstractions;
using Tests.Languaging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels.Signature;
using Xunit;

namespace Tests.App;

public class SignatureTests
{
    /// <summary>
    /// Minimal drawn line carrying only points, enough to raise the view's line-completed event.
    /// </summary>
    private sealed class Stroke(params PointF[] points) : IDrawingLine
    {
        public ObservableCollection<PointF> Points { get; } = new(points);
    }

    [Fact]
    public async Task DriverSignatureIsSavedAsAFileOnTheCurrentInspection()
    {
        // A unique temporary folder for this run, deleted at the end.
        var folder = Directory.CreateTempSubdirectory("signature-tests").FullName;
        var preferences = new MemoryPreferences();
        preferences.SetLocalStorage("CurrentInspection", new InspectionResultModel { AssetId = 9 });
        var inspections = new InspectionService(NullLogger<InspectionService>.Instance, null, null, new DriverAccount(5), null, preferences, null, null);
        // Writes the given bytes (argument 1) under the given file name (argument 0) and reports
        // success with the full path.
        var media = Fake<IMobileMediaService>.Create(("SaveFileAsync", a =>
        {
            var path = Path.Combine(folder, (string)a[0]);
            File.WriteAllBytes(path, (byte[])a[1]);
            return Task.FromResult((true, path));
        })).Object;
        var (navigation, navigated) = Fake<INavigationService>.Create();
        var signature = new SignatureViewModel(null, null, inspections, navigation, preferences, media);
        await signature.InitializeAsync();
        var pad = new DrawingView { IsMultiLineModeEnabled = true, Lines = signature.SignatureLines };
        // Wires the pad event to the view model as the page would, so submit availability is
        // re-evaluated after each stroke.
        pad.DrawingLineCompleted += (_, _) => signature.NotifyCanExecuteSubmit();

        Assert.False(signature.SubmitCommand.CanExecute(null));
        pad.OnDrawingLineCompleted(new Stroke(new PointF(10, 20), new PointF(30.5f, 40)));
        pad.OnDrawingLineCompleted(new Stroke(new PointF(50, 60)));
        Assert.True(signature.SubmitCommand.CanExecute(null));
        // Clearing removes every stroke, so submit must be disabled again.
        signature.ClearSignatureCommand.Execute(signature.SignatureLines);
        Assert.False(signature.SubmitCommand.CanExecute(null));

        pad.OnDrawingLineCompleted(new Stroke(new PointF(10, 20), new PointF(30.5f, 40)));
        await signature.SubmitCommand.ExecuteAsync(null);

        var saved = preferences.TryGetLocalStorage<InspectionResultModel>("CurrentInspection");
        Assert.Equal(9, saved.AssetId);
        Assert.StartsWith(folder, saved.SignaturePath);
        // Points are written as x,y pairs separated by spaces, and the fractional 30.5 is kept.
        Assert.Contains("<polyline points=\"10,20 30.5,40\"/>", File.ReadAllText(saved.SignaturePath));
        Assert.Equal("PopAsync", navigated.Calls.Last().Name);
        Directory.Delete(folder, true);
    }
}
