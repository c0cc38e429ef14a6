using System;
using CommonHelpers.Common.MVVM;
using Plugin.Badge.Abstractions;
using ElroTra.Core.Extensions;
using ElroTra.Mobile.Client.Helpers;
using ElroTra.Mobile.Client.Pages.ViewModels;
using ElroTra.Mobile.Data.DataSources.InMemory;
using ElroTra.Mobile.Data.Enums;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Mobile.Services.Extensions;
using ElroTra.Mobile.Services.Google.Models;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public partial class MilestonesListPage : BasePage<MilestonesListPageViewModel>, IDisposable
    {

    }
}
