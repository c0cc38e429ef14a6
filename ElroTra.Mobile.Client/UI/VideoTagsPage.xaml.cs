/*
 * Code-behind for a Xamarin.Forms page where video tags are typed into an editor and shown in an
 * unranked and a ranked tag view. Each text change goes to the view model, except when more than
 * three characters arrive at once and the text contains a comma; that text is split into tags,
 * which are added to the view model and saved before the editor is cleared. On each appearance the
 * page gives the view model its AddTag, Reload and DeleteTag callbacks, so the view model can
 * drive the tag views.
 */
using Plugin.Badge.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoTagsPage : BasePage<VideoTagsPageViewModel>
    {
        public override VideoTagsPageViewModel ViewModel
        {
            get => BindingContext as VideoTagsPageViewModel;
            set => BindingContext = value;
        }

        /// <summary>
        /// Editor text length after the last ordinary change, used to tell a large jump in text
        /// from normal typing.
        /// </summary>
        int totalLetters;
        bool _firstTimeEditing = true;
        public VideoTagsPage()
        {
            InitializeComponent();
            Appearing += VideoTagsPage_Appearing;
            VideoTagEditor.TextChanged += VideoTagEditor_TextChanged;
        }

        async void VideoTagEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is Editor editor)
            {
                if (_firstTimeEditing)
                {
                    _firstTimeEditing = false;
                    // On the first change only, caps the editor at three times its current height.
                    VideoTagEditor.MaxHeight = ((int)editor.Height) * 3;
                    VideoTagEditorImageContainer.VerticalOptions = LayoutOptions.End;
                }

                if (BindingContext is VideoTagsPageViewModel context)
                {
                    // The check is for a jump, not the total length: if totalLetters is 5 and the
                    // text becomes "cat, dog, bird" (14 characters), 14 - 3 = 11 > 5, so three
                    // tags are added. Typing one character at a time never passes this check.
                    if (editor.Text.Length - 3 > totalLetters && editor.Text.Contains(","))
                    {
                        // Auto complete entry
                        string[] splits = editor.Text.Split(',');
                        List<string> textList = new List<string>();
                        foreach (string text in splits)
                        {
                            // Skips the empty pieces left by trailing or doubled commas, such as
                            // the last split of "a,b,".
                            if (string.IsNullOrWhiteSpace(text))
                            {
                                continue;
                            }

                            textList.Add(text.Trim());

                            context._addedVideoTags.Add(new VideoTag { TagValue = text.Trim() });
                        }

                        ViewModel.Saved();
                        context.CancelEditCommand.Execute(editor);
                        context.AddTagAction?.Invoke(textList);
                        // Clearing the text raises TextChanged again; length 0 fails the check
                        // above, so that call resets totalLetters to 0 and passes the empty text
                        // on.
                        editor.Text = "";
                        return;
                    }

                    totalLetters = editor.Text.Length;
                    context.OnEditorTextChange(editor.Text);
                }
            }
        }

        private void VideoTagsPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                if (BindingContext is VideoTagsPageViewModel context)
                {
                    // Assigned on every appearance, replacing any callbacks set earlier.
                    context.AddTagAction = new Action<List<string>>(AddTag);
                    context.ReloadAction = new Action(Reload);
                    context.DeleteTagAction = new Action<VideoTag>(DeleteTag);
                    UnRankedTagsView.TagRemoveAction = new Action<object>(context.RemoveTag);
                    RankedTagsView.ForceReload();
                }
            }
            catch (Exception ex)
            {
                // Setup errors are logged and not rethrown.
                Logger.LogError(MethodInfo.GetCurrentMethod().DeclaringType.FullName, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        void AddTag(List<string> text)
        {
            foreach (var item in text)
            {
                UnRankedTagsView.AddTag(item);
            }

            Reload();
        }

        void DeleteTag(VideoTag tag)
        {
            UnRankedTagsView.RemoveTag(tag);
            Reload();
        }

        void Reload()
        {
            UnRankedTagsView.ForceReload();
            RankedTagsView.ForceReload();
            TagContainer.ForceLayout();

        }

        void AddKeywordsEventHandler(object sender, EventArgs e)
        {
            try
            {
                // The flag is set before the editor gets focus.
                ViewModel.IsAddingNewKeyword = true;
                VideoTagEditor.Focus();
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodInfo.GetCurrentMethod().DeclaringType.FullName, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        void SaveKeywordsEventHandler(object sender, EventArgs e)
        {
            ViewModel.Saved();
        }
    }
}
