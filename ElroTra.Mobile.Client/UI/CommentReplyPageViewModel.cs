/*
 * Backs a page where the user writes and posts a reply to the comment held in Item. LoadViewModel
 * must run after Item is set; it seeds ReplyText with an optional channel mention and an optional
 * canned response. Save posts the text through CommentsService, broadcasts the new comment and
 * navigates back. Whatever the outcome, Save restores the button text, the command and the busy
 * flag.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class CommentReplyPageViewModel : BaseEditPageViewModel<Comment>
    {
        public static readonly BindableProperty ReplyTextProperty = BindableProperty.Create(nameof(ReplyText), typeof(string), typeof(CommentReplyPageViewModel), null);

        /// <summary>
        /// The default " Save " shows only until LoadViewModel sets " Post ".
        /// </summary>
        public static readonly BindableProperty SaveButtonTextProperty = BindableProperty.Create(nameof(SaveButtonText), typeof(string), typeof(CannedResponseEditPageViewModel), " Save ");

        public static readonly BindableProperty SaveCommandProperty = BindableProperty.Create(nameof(SaveCommand), typeof(ICommand), typeof(TopicEditPageViewModel));

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TopicEditPageViewModel), "Comment");

        public string ReplyText
        {
            get { return (string)GetValue(ReplyTextProperty); }
            set { SetValue(ReplyTextProperty, value); }
        }

        public string SaveButtonText
        {
            get { return (string)GetValue(SaveButtonTextProperty); }
            set { SetValue(SaveButtonTextProperty, value); }
        }

        public ICommand SaveCommand
        {
            get { return (ICommand)GetValue(SaveCommandProperty); }
            set { SetValue(SaveCommandProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public CommentReplyPageViewModel()
        {
            SaveCommand = new Command(Save);
        }

        public void LoadViewModel(CannedResponse cannedResponse = null)
        {
            SaveButtonText = " Post ";
            if (ApplicationSettings.ContextChannelSettings.Comments_AutoIncludeChannelInReply)
            {
                // For an author channel "Ann" this gives "+Ann ".
                ReplyText = "+" + Item.AuthorChannelName + " ";
            }
            else
            {
                ReplyText = "";
            }
            if (cannedResponse != null)
            {
                // Trim strips the added space and any template padding, then {N} becomes the
                // author's channel name; with template "Thanks {N}!" and prefix "+Ann " the text
                // becomes "+Ann Thanks Ann!".
                ReplyText += (" " + cannedResponse.Template).Trim().Replace("{N}", Item.AuthorChannelName);
            }
        }

        async void Save()
        {
            try
            {
                // Guard against duplicate events
                SaveCommand = null;
                App.Instance.IsBackgroundProcessing = true;
                SaveButtonText = " Posting... ";

                if (String.IsNullOrWhiteSpace(ReplyText))
                {
                    MessageHelper.ShowError("Please enter a reply before posting.", "");
                    // Returning here still runs the finally block, so the button is usable again.
                    return;
                }

                // The reply is saved against Item.ParentComment, together with the context
                // channel's thumbnail.
                Comment replyComment = await CommentsService.SaveAsync(Item.ParentComment, App.Instance.ContextChannel.ThumbnailUrl, ReplyText);
                // A null result skips tracking and navigation, leaving the page open with its
                // text.
                if (replyComment != null)
                {
                    EventTracker.TrackEvent(MobileActionTypes.Comments_CommentReply_Create);
                    replyComment.IsNew = true;
                    MessagingCenterHelper.SendMessage(MessagingCenterKeys.ItemSaved, replyComment);
                    await NavigationHelper.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // The error is logged rather than rethrown, so the user stays on the page.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
            finally
            {
                // A fresh command is needed because the start of Save cleared it.
                SaveCommand = new Command(Save);
                SaveButtonText = " Post ";
                App.Instance.IsBackgroundProcessing = false;
            }
        }
    }
}
