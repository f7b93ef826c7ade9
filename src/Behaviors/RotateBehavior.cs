using Microsoft.Maui.Controls;

namespace minotec.Behaviors
{
    /// <summary>
    /// Spins the attached image forever; the loop never exits, so it keeps running for the life of
    /// the view.
    /// </summary>
    public class RotateBehavior : Behavior<Microsoft.Maui.Controls.Image>
    {
        protected override void OnAttachedTo(Microsoft.Maui.Controls.Image image)
        {
            base.OnAttachedTo(image);
            StartAnimation(image);
        }

        private async void StartAnimation(Microsoft.Maui.Controls.Image image)
        {
            while (true)
            {
                // Resetting Rotation to 0 after each turn keeps the next RotateTo moving a full
                // 360 degrees instead of finishing at once.
                await image.RotateTo(360, 2000, Easing.Linear);
                image.Rotation = 0; // Reset para evitar problemas de rotación continúa
            }
        }
    }
}
