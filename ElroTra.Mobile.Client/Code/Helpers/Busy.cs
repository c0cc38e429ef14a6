using System;
using ElroTra.Mobile.Client.Code.Interfaces;

namespace ElroTra.Mobile.Client.Code.Helpers
{
    /// <summary>
    /// Marks the view model busy for the life of a using block.
    /// </summary>
    public class Busy : IDisposable
    {
        private readonly IBusyViewModel _viewModel;

        public Busy(IBusyViewModel viewModel)
        {
            _viewModel = viewModel;
            _viewModel.IsBusy = true;
        }

        public void Dispose()
        {
            _viewModel.IsBusy = false;
        }
    }
}
