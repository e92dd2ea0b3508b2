// Stands in for CommunityToolkit.Maui's DrawingView: keeps the drawn lines and raises DrawingLineCompleted.
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Core
{
    /// <summary>
    /// Keeps each stroke handed to OnDrawingLineCompleted, clearing earlier ones unless
    /// IsMultiLineModeEnabled, and raises DrawingLineCompleted; the toolkit's IDrawingLine also
    /// carries line colour and width, which this one lacks.
    /// </summary>
    public interface IDrawingLine { ObservableCollection<PointF> Points { get; } }

    public class DrawingLineCompletedEventArgs(IDrawingLine lastDrawingLine) : EventArgs
    {
        public IDrawingLine LastDrawingLine { get; } = lastDrawingLine;
    }
}

namespace CommunityToolkit.Maui.Views
{
    public class DrawingView : View
    {
        public static readonly BindableProperty LinesProperty = BindableProperty.Create(nameof(Lines), typeof(ObservableCollection<IDrawingLine>), typeof(DrawingView),
            defaultBindingMode: BindingMode.TwoWay, defaultValueCreator: _ => new ObservableCollection<IDrawingLine>());
        public static readonly BindableProperty IsMultiLineModeEnabledProperty = BindableProperty.Create(nameof(IsMultiLineModeEnabled), typeof(bool), typeof(DrawingView), false);

        public ObservableCollection<IDrawingLine> Lines { get => (ObservableCollection<IDrawingLine>)GetValue(LinesProperty); set => SetValue(LinesProperty, value); }
        public bool IsMultiLineModeEnabled { get => (bool)GetValue(IsMultiLineModeEnabledProperty); set => SetValue(IsMultiLineModeEnabledProperty, value); }

        public event EventHandler<DrawingLineCompletedEventArgs>? DrawingLineCompleted;

        /// <summary>Called by whatever plays the touch screen when a stroke ends; a single-line view keeps only the last stroke.</summary>
        public void OnDrawingLineCompleted(IDrawingLine line)
        {
            if (!IsMultiLineModeEnabled) Lines.Clear();
            Lines.Add(line);
            DrawingLineCompleted?.Invoke(this, new DrawingLineCompletedEventArgs(line));
        }
    }
}
