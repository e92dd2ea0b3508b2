#pragma warning disable 1591

using CommunityToolkit.Maui.Core.Extensions;

namespace Microsoft.Maui.Controls {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CommunityToolkit.Maui.SourceGenerators.Generators.TextColorToGenerator", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal static partial class ColorAnimationExtensions_SearchBar {
        /// <summary>
        /// Changes the <see cref="Microsoft.Maui.Controls.Element"/>s's <see cref="Microsoft.Maui.Controls.SearchBar.TextColor"/>-property from its current value to the given <paramref name="color"/>-parameter over a specific <paramref name="length"/> in milliseconds.
        /// </summary>
        /// <param name="element">The <see cref="Microsoft.Maui.Controls.SearchBar"/> on which the method gets called. Must implement <see cref="Microsoft.Maui.Controls.ITextStyle"/>.</param>
        /// <param name="color">The <see cref="Microsoft.Maui.Graphics.Color"/> to which the <see cref="Microsoft.Maui.Controls.SearchBar.TextColor"/>-property should change to.</param>
        /// <param name="rate">How often the UI should be updated.</param>
        /// <param name="length">How long the animation should take in milliseconds.</param>
        /// <param name="easing">The <see cref="Microsoft.Maui.Easing"/>-parameter, which is exposed by <see cref="Microsoft.Maui.Animation"/> through its types.</param>
        /// <param name="token">The <see cref="global::System.Threading.CancellationToken"/> of the method.</param>
        /// <returns>A <see langword="bool"/> which indicates whether the animation completed without any errors or cancellations. <see langword="true"/> means that the animation succeeded, <see langword="false"/> means the animation aborted with an exception.</returns>
        public static global::System.Threading.Tasks.Task<bool> TextColorTo(this global::Microsoft.Maui.Controls.SearchBar element, global::Microsoft.Maui.Graphics.Color color, uint rate = 16, uint length = 250, global::Microsoft.Maui.Easing? easing = null, global::System.Threading.CancellationToken token = default)
        {
            global::System.ArgumentNullException.ThrowIfNull(element);
            global::System.ArgumentNullException.ThrowIfNull(color);
    
            if (element is not global::Microsoft.Maui.Controls.ITextStyle)
            {
                throw new global::System.ArgumentException("Element must implement ITextStyle", nameof(element));
            }

            if (element.TextColor is null)
            {
                element.TextColor = global::Microsoft.Maui.Graphics.Colors.Transparent;
            }

            var animationCompletionSource = new global::System.Threading.Tasks.TaskCompletionSource<bool>();
    
            try
            {
                var animation = new global::Microsoft.Maui.Controls.Animation();
                animation.Add(0, 1, GetRedAnimation(element, color.Red));
                animation.Add(0, 1, GetGreenAnimation(element, color.Green));
                animation.Add(0, 1, GetBlueAnimation(element, color.Blue));
                animation.Add(0, 1, GetAlphaAnimation(element, color.Alpha));
                animation.Commit(element, nameof(TextColorTo), rate, length, easing, (_, __) => animationCompletionSource.SetResult(true));
            }
            catch (global::System.ArgumentException exception)
            {
                global::System.Diagnostics.Trace.WriteLine($"{exception.GetType().Name} thrown in {typeof(ColorAnimationExtensions_SearchBar).FullName}: {exception.Message}");
                animationCompletionSource.SetResult(false);
            }
    
            return animationCompletionSource.Task.WaitAsync(token);
        }

        internal static global::Microsoft.Maui.Controls.Animation GetRedAnimation(global::Microsoft.Maui.Controls.SearchBar element, float targetRed)
        {
            return new global::Microsoft.Maui.Controls.Animation(v => element.TextColor = element.TextColor.WithRed(v), element.TextColor.Red, targetRed);
        }

        internal static global::Microsoft.Maui.Controls.Animation GetGreenAnimation(global::Microsoft.Maui.Controls.SearchBar element, float targetGreen)
        {
            return new global::Microsoft.Maui.Controls.Animation(v => element.TextColor = element.TextColor.WithGreen(v), element.TextColor.Green, targetGreen);
        }

        internal static global::Microsoft.Maui.Controls.Animation GetBlueAnimation(global::Microsoft.Maui.Controls.SearchBar element, float targetBlue)
        {
            return new global::Microsoft.Maui.Controls.Animation(v => element.TextColor = element.TextColor.WithBlue(v), element.TextColor.Blue, targetBlue);
        }

        internal static global::Microsoft.Maui.Controls.Animation GetAlphaAnimation(global::Microsoft.Maui.Controls.SearchBar element, float targetAlpha)
        {
            return new global::Microsoft.Maui.Controls.Animation(v => element.TextColor = element.TextColor.WithAlpha((float)v), element.TextColor.Alpha, targetAlpha);
        }
    }
}

namespace Microsoft.Maui.Controls {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("CommunityToolkit.Maui.SourceGenerators.Generators.TextColorToGenerator", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal static partial class ColorAnimationExtensions_TimePicker {
        /// <summary>
        /// Changes the <see cref="Microsoft.Maui.Controls.Element"/>s's <see cref="Microsoft.Maui.Controls.TimePicker.TextColor"/>-property from its current value to the given <paramref name="color"/>-parameter over a specific <paramref name="length"/> in milliseconds.
        /// </summary>
        /// <param name="element">The <see cref="Microsoft.Maui.Controls.TimePicker"/> on which the method gets called. Must implement <see cref="Microsoft.Maui.Controls.ITextStyle"/>.</param>
        /// <param name="color">The <see cref="Microsoft.Maui.Graphics.Color"/> to which the <see cref="Microsoft.Maui.Controls.TimePicker.TextColor"/>-property should change to.</param>
        /// <param name="rate">How often the UI should be updated.</param>
        /// <param name="length">How long the animation should take in milliseconds.</param>
        /// <param name="easing">The <see cref="Microsoft.Maui.Easing"/>-parameter, which is exposed by <see cref="Microsoft.Maui.Animation"/> through its types.</param>
        /// <param name="token">The <see cref="global::System.Threading.CancellationToken"/> of the method.</param>
        /// <returns>A <see langword="bool"/> which indicates whether the animation completed without any errors or cancellations. <see langword="true"/> means that the animation succeeded, <see langword="false"/> means the animation aborted with an exception.</returns>
        public static global::System.Threading.Tasks.Task<bool> TextColorTo(this global::Microsoft.Maui.Controls.TimePicker element, global::Microsoft.Maui.Graphics.Color color, uint rate = 16, uint length = 250, global::Microsoft.Maui.Easing? easing = null, global::System.Threading.CancellationToken token = default)
        {
            global::System.ArgumentNullException.ThrowIfNull(element);
            global::System.ArgumentNullException.ThrowIfNull(color);
    
            if (element is not global::Microsoft.Maui.Controls.ITextStyle)
            {
                throw new global::System.ArgumentException("Element must implement ITextStyle", nameof(element));
            }

            if (element.TextColor is null)
            {
                element.TextColor = global::Microsoft.Maui.Graphics.Colors.Transparent;
            }

            var animationCompletionSource = new global::System.Threading.Tasks.TaskCompletionSource<bool>();
    
            try
            {
                var animation = new global::Microsoft.Maui.Controls.Animation();
                animation.Add(0, 1, GetRedAnimation(element, color.Red));
                animation.Add(0, 1, GetGreenAnimation(element, color.Green));
                animation.Add(0, 1, GetBlueAnimation(element, color.Blue));
                animation.Add(0, 1, GetAlphaAnimation(element, color.Alpha));
                animation.Commit(element, nameof(TextColorTo), rate, length, easing, (_, __) => animationCompletionSource.SetResult(true));
            }
            catch (global::System.ArgumentException exception)
            {
                global::System.Diagnostics.Trace.WriteLine($"{exception.GetType().Name} thrown in {typeof(ColorAnimationExtensions_TimePicker).FullName}: {exception.Message}");
                animationCompletionSource.SetResult(false);
            }
    
            return animationCompletionSource.Task.WaitAsync(token);
        }

        internal static global::Microsoft.Maui.Controls.Animation GetRedAnimation(global::Microsoft.Maui.Controls.TimePicker element, float targetRed)
        {
            return new global::Microsoft.Maui.Controls.Animation(v => element.TextColor = element.TextColor.WithRed(v), element.TextColor.Red, targetRed);
        }

        internal static global::Microsoft.Maui.Controls.Animation GetGreenAnimation(global::Microsoft.Maui.Controls.TimePicker element, float targetGreen)
        {
            return new global::Microsoft.Maui.Controls.Animation(v => element.TextColor = element.TextColor.WithGreen(v), element.TextColor.Green, targetGreen);
        }

        internal static global::Microsoft.Maui.Controls.Animation GetBlueAnimation(global::Microsoft.Maui.Controls.TimePicker element, float targetBlue)
        {
            return new global::Microsoft.Maui.Controls.Animation(v => element.TextColor = element.TextColor.WithBlue(v), element.TextColor.Blue, targetBlue);
        }

        internal static global::Microsoft.Maui.Controls.Animation GetAlphaAnimation(global::Microsoft.Maui.Controls.TimePicker element, float targetAlpha)
        {
            return new global::Microsoft.Maui.Controls.Animation(v => element.TextColor = element.TextColor.WithAlpha((float)v), element.TextColor.Alpha, targetAlpha);
        }
    }
}

#pragma warning restore 1591
