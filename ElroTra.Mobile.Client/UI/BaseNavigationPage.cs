using System.ComponentModel;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Navigation page with one shared title view, which is moved to whichever page is on top and
    /// shows that page's title.
    /// </summary>
    public class BaseNavigationPage : NavigationPage
    {
        private Page _iconPage;

        public BaseNavigationPage(Page root) : base(root)
        {
            TitleView = new LabelAndActivityIndicatorTitleView(root.Title);
            Pushed += (s, e) => ShowTitleView(e.Page);
            Popped += (s, e) => ShowTitleView(CurrentPage);
            PoppedToRoot += (s, e) => ShowTitleView(CurrentPage);
            ShowTitleView(root);
        }

        public LabelAndActivityIndicatorTitleView TitleView { get; }

        /// <summary>
        /// Shows the app icon in the title view while the given page is on top.
        /// </summary>
        public void ShowIcon(bool show, Page page)
        {
            _iconPage = show ? page : null;
            TitleView.ShowIcon(show && page == CurrentPage);
        }

        private void ShowTitleView(Page page)
        {
            // Clearing first re-parents the view even when this page held it before.
            SetTitleView(page, null);
            SetTitleView(page, TitleView);
            TitleView.Title = page.Title;
            TitleView.ShowIcon(page == _iconPage);
            page.PropertyChanged -= Page_PropertyChanged;
            page.PropertyChanged += Page_PropertyChanged;
        }

        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TitleProperty.PropertyName && sender == CurrentPage)
            {
                TitleView.Title = ((Page)sender).Title;
            }
        }
    }
}
