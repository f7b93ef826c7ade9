/*
 * Shows four sort choices as a popup. Each click handler closes it and hands back a fixed string
 * naming the sort key and direction, which becomes the result for the code that opened the popup.
 */
using CommunityToolkit.Maui.Views;
using System;

namespace minotec.Views
{
    public partial class SortOptionsPopup : Popup
    {
        public SortOptionsPopup()
        {
            InitializeComponent();
        }

        private void OnSortDistanceAscending(object sender, EventArgs e)
        {
            // The result is a plain string, so whoever reads it must match this exact spelling.
            Close("DistanceAscending");
        }

        private void OnSortDistanceDescending(object sender, EventArgs e)
        {
            Close("DistanceDescending");
        }

        private void OnSortRatingAscending(object sender, EventArgs e)
        {
            Close("RatingAscending");
        }

        private void OnSortRatingDescending(object sender, EventArgs e)
        {
            Close("RatingDescending");
        }
    }
}
