using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace minotec.Controls;

public class RotateBehavior : Behavior<Image>
{
    protected override void OnAttachedTo(Image image)
    {
        base.OnAttachedTo(image);
        StartAnimation(image);
    }

    protected override void OnDetachingFrom(Image image)
    {
        base.OnDetachingFrom(image);
        image.CancelAnimations();
    }

    /// <summary>
    /// Loops until detached: rotate to 360 over 2 s linearly, then reset to 0 so the next RotateTo
    /// animates a full turn again instead of doing nothing.
    /// </summary>
    private async void StartAnimation(Image image)
    {
        while (true)
        {
            // RotateTo answers true once its animation is cancelled, as on detaching.
            if (await image.RotateTo(360, 2000, Easing.Linear)) return;
            image.Rotation = 0;
        }
    }
}
