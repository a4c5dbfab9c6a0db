/*
 * Shows a page bound to a shared MainViewModel and swaps in its own subtitle while open. Leaving
 * through the hardware back button or a tap goes through Back, which restores the saved title and
 * subtitle, hides the go-back control and runs the view model's GoBackCommand. The page is enabled
 * only while it is visible.
 */
using System;
using MemeCreator.ViewModels;
using Xamarin.Forms;

namespace MemeCreator.Views
{
    public partial class AddUserSetPage : ContentPage
    {
        private MainViewModel viewModel;
        private string oldTitle;
        private string oldSubTitle;

        public AddUserSetPage(MainViewModel mainViewModel)
        {
            if(mainViewModel == null)
            {
                throw new ArgumentNullException(nameof(mainViewModel));
            }
            InitializeComponent();

            viewModel = mainViewModel;
            // Captured before SubTitle is overwritten, so Back can restore what the caller had
            // shown.
            oldTitle = viewModel.Title;
            oldSubTitle = viewModel.SubTitle;
            viewModel.SubTitle = MemeCreator.Resources.AppResources.AddYourSetTitle;
            BindingContext = mainViewModel;
        }

        private void Back()
        {
            viewModel.Title = oldTitle;
            viewModel.SubTitle = oldSubTitle;
            viewModel.IsGoBackVisible = false;
            viewModel.GoBackCommand.Execute(null);
        }

        protected override bool OnBackButtonPressed()
        {
            Back();
            return base.OnBackButtonPressed();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsEnabled = true;
        }

        protected override void OnDisappearing()
        {
            IsEnabled = false;
            base.OnDisappearing();
        }

        /// <summary>
        /// Pops first and then restores, while the hardware back path restores before the base pop.
        /// </summary>
        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync(true);
            Back();
        }

    }
}
