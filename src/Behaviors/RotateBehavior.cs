using Microsoft.Maui.Controls;

namespace minotec.Behaviors
{
    /// <summary>
    /// Spins the attached image until the behavior is detached, which cancels the animation and
    /// ends the loop.
    /// </summary>
    public class RotateBehavior : Behavior<Microsoft.Maui.Controls.Image>
    {
        protected override void OnAttachedTo(Microsoft.Maui.Controls.Image image)
        {
            base.OnAttachedTo(image);
            StartAnimation(image);
        }

        protected override void OnDetachingFrom(Microsoft.Maui.Controls.Image image)
        {
            base.OnDetachingFrom(image);
            image.CancelAnimations();
        }

        private async void StartAnimation(Microsoft.Maui.Controls.Image image)
        {
            while (true)
            {
                // RotateTo answers true once its animation is cancelled, as on detaching.
                // Resetting Rotation to 0 after each turn keeps the next RotateTo moving a full
                // 360 degrees instead of finishing at once.
                if (await image.RotateTo(360, 2000, Easing.Linear)) return;
                image.Rotation = 0; // Reset para evitar problemas de rotación continúa
            }
        }
    }
}
