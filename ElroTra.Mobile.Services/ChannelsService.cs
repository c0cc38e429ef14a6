/*
 * Loads a user's YouTube channels from the server and keeps their subscriber counts current in the
 * local DataStore. GetRemoteAsync and LoginAsync fetch channel records and store them. Subscriber
 * counts come from two paths: a server endpoint rate-limited through
 * ApplicationSettings.LiveSubscriberCountLastRefreshed, and scraping the channel's about page.
 * Both count paths first find the channel locally by YouTubeId under the DataStoreUserId key and
 * return null if it is absent. Both then write the updated channel back. A static flag makes
 * overlapping GetRemoteAsync calls return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;
using Xamarin.Forms;

namespace ElroTra.Mobile.Services
{
	public class ChannelsService : BaseService
	{
		#region Statics
		/// <summary>
		/// Multipliers for "k" and "m"/"million" suffixes in ConvertAbbreviationToValue.
		/// </summary>
		const int KILO = 1000;
		const int MIL = 1000000;

		/// <summary>
		/// Set for the duration of GetRemoteAsync and cleared in finally; a concurrent call returns
		/// null instead of waiting.
		/// </summary>
		static bool _isGettingRemote;
		#endregion

		public static async Task<List<Channel>> GetByUserIdLocalAsync(Guid userId)
		{
			return await DataStore.GetObjects<Channel>(keyFragment: BaseModel.BuildDataStoreKey(new string[] { userId.ToString() }));
		}

		public static async Task<Channel> GetLocalAsync(Guid id)
		{
			return await DataStore.GetObject<Channel>(keyFragment: BaseModel.BuildDataStoreKey(new string[] { id.ToString() }));
		}

		public static async Task<Channel> GetSubscriberCountRemoteAsync(string channelYouTubeId)
		{
			var allChannels = await DataStore.GetObjects<Channel>(keyFragment: BaseModel.BuildDataStoreKey(new string[] { BaseModel.DataStoreUserId }));
			var localChannel = allChannels.Where(c => c.YouTubeId == channelYouTubeId).FirstOrDefault();
			if (localChannel == null)
				return null;

			//Prevent API calls from being maxed out, only allow once every minute per app run
			int minMinutesBetweenSubscriberChecks = 1;
			// A refresh needs no prior timestamp or more than one minute since the last one. For
			// example, a last refresh at 10:00:00 and a call at 10:00:50 is 0.83 minutes, so the
			// stored values are returned without a request. The timestamp is set before the
			// request, so a failed request still starts the wait.
			if (ApplicationSettings.LiveSubscriberCountLastRefreshed == null || DateTime.UtcNow.Subtract(ApplicationSettings.LiveSubscriberCountLastRefreshed.Value).TotalMinutes > minMinutesBetweenSubscriberChecks)
			{
				//Get from remote
				ApplicationSettings.LiveSubscriberCountLastRefreshed = DateTime.UtcNow;
				var channelProxy = await GetRemoteAsync<YouTubeChannelProxy_v2>(ApplicationSettings.GetFullUrl($"/mobileapi/youtubechannels/GetSubscriberCount?id={channelYouTubeId}"))
								.ConfigureAwait(continueOnCapturedContext: false);
				if (channelProxy == null)
					return null;

				//Save to local
				localChannel.SubscriberCount = channelProxy.SubscriberCount;
				// Only these two fields are copied from the server; the rest of the local channel
				// stays as stored.
				localChannel.HasSubscriberCountHidden = channelProxy.HasSubscriberCountHidden;
				await DataStore.InsertObject(localChannel);
			}

			//Return local
			return localChannel;
		}

		public static async Task<Channel> GetLiveSubscriberCountAsync(Channel channel)
		{
			// Delegates to the scraping path using only the channel's YouTubeId; the stored copy
			// is what gets updated and returned.
			return await GetSubscriberCountScrapedAsync(channel.YouTubeId).ConfigureAwait(false);
		}

		public static async Task<Channel> GetSubscriberCountScrapedAsync(string channelYouTubeId)
		{
			//Explicitly setting these as empty string in case exception happens after assignment and we want to log parsed string
			string subscriberCountString = "";

			var allChannels = await DataStore.GetObjects<Channel>(keyFragment: BaseModel.BuildDataStoreKey(new string[] { BaseModel.DataStoreUserId }));
			var localChannel = allChannels.Where(c => c.YouTubeId == channelYouTubeId).FirstOrDefault();
			if (localChannel == null)
				return null;

			// Step marker written into the error log so a failure shows how far parsing got.
			var location = 0;
			// Holds the page so the catch block can log it; it stays empty if the fetch itself
			// threw.
			var html = "";
			try
			{
				var aboutHtml = await GetRemoteAsync<string>($"https://www.youtube.com/channel/{channelYouTubeId}/about", null, new Dictionary<string, string> { { "User-Agent", UserAgentHeaderValue } }, DefaultAddCookies())
					.ConfigureAwait(continueOnCapturedContext: false);
				if (aboutHtml == null)
					return null;
				html = aboutHtml;

				location = 1;


				/*
				 * There are three subscriber count formats that can appear on older channels:
				 * 
				 * - "subscriberCountText":{"accessibility":{"accessibilityData":{"label":"121,869 subscribers"}},"simpleText":"121K subscribers"}
				 * - "subscriberCountText":{"simpleText":"100 subscribers"}
				 * - "subscriberCountText":{"runs":[{"text":"100"},{"text":" subscribers"}]}
				 */

				int header = aboutHtml.IndexOf("c4TabbedHeaderRenderer");
				// The count is looked for only between c4TabbedHeaderRenderer and
				// channelMetadataRenderer. If the header text is missing, IndexOf gets a start
				// index of -1 and throws. That exception is logged and the method returns null.
				int channelMetadataLoc = aboutHtml.IndexOf("channelMetadataRenderer");
				// Without channelMetadataRenderer the range runs to the end of the page.
				if (channelMetadataLoc == -1)
					channelMetadataLoc = aboutHtml.Length;
				// No subscriberCountText inside the window is stored as a hidden count and
				// returned without a number.
				if (aboutHtml.IndexOf("subscriberCountText", header) == -1 || aboutHtml.IndexOf("subscriberCountText", header) > channelMetadataLoc)
				{
					location = 2;
					localChannel.HasSubscriberCountHidden = true;
					await DataStore.InsertObject(localChannel);
					return localChannel;
				}

				location = 3;
				// The three prefixes are tried in the order of the formats listed above. The
				// accessibility label comes first because it holds the full figure, such as
				// "121,869 subscribers" rather than "121K subscribers".
				string beforeSubscriberCountQualifier = "\"subscriberCountText\":{\"accessibility\":{\"accessibilityData\":{\"label\":\"";
				if (aboutHtml.IndexOf(beforeSubscriberCountQualifier, header) == -1 || aboutHtml.IndexOf(beforeSubscriberCountQualifier, header) > channelMetadataLoc)
				{
					location = 4;
					beforeSubscriberCountQualifier = "\"subscriberCountText\":{\"simpleText\":\"";
					if (aboutHtml.IndexOf(beforeSubscriberCountQualifier, header) == -1 || aboutHtml.IndexOf(beforeSubscriberCountQualifier, header) > channelMetadataLoc)
					{
						location = 5;
						beforeSubscriberCountQualifier = "\"subscriberCountText\":{\"runs\":[{\"text\":\"";
						if (aboutHtml.IndexOf(beforeSubscriberCountQualifier, header) == -1 || aboutHtml.IndexOf(beforeSubscriberCountQualifier, header) > channelMetadataLoc)
						{
							location = 6;
							localChannel.HasSubscriberCountHidden = true;
							await DataStore.InsertObject(localChannel);
							return localChannel;
						}
					}
				}

				location = 7;
				// The count starts right after the matched prefix and ends at the next double
				// quote. For example, the label yields "121,869 subscribers".
				int subscriberCountStart = aboutHtml.IndexOf(beforeSubscriberCountQualifier, header) + beforeSubscriberCountQualifier.Length;

				location = 8;
				int subscriberCountEnd = aboutHtml.IndexOf("\"", subscriberCountStart);

				location = 9;
				subscriberCountString = aboutHtml.Substring(subscriberCountStart, subscriberCountEnd - subscriberCountStart);

				location = 10;
				// A value that cannot be parsed throws here and is caught below, so the channel is
				// not saved and null is returned.
				localChannel.SubscriberCount = ConvertAbbreviationToValue(subscriberCountString);
				localChannel.HasSubscriberCountHidden = false;
				await DataStore.InsertObject(localChannel);

				location = 11;


				return localChannel;
			}
			catch (Exception ex)
			{
				try
				{
					MobileErrorsService.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, $@"Location: {location},SubscriberCountString: {subscriberCountString}, {ex}");

					// Logging is capped at 15 entries. A 140,000-character page logs 65,000,
					// 65,000 and 10,000 characters, then breaks; anything beyond 975,000
					// characters is not logged.
					for (int i = 0; i < 15; i++)
					{
						if (html.Length > 65000)
						{
							//Log the page in chunks of at most 65,000 characters
							MobileErrorsService.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, "Result #" + i.ToString() + ": " + html.Substring(0, 65000));
							html = html.Substring(65000); //Now update html to remain data
						}
						else
						{
							MobileErrorsService.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, "Result #" + i.ToString() + ": " + html);
							break;
						}
					}
				}
				catch { }//nothing if it fails


				// Any exception in fetching or parsing ends with null, and any stored channel is
				// left as it was.
				return null;
			}
		}


		/// <summary>
		/// Lowercases the text, removes the subscriber words and all spaces, then parses with en-US
		/// rules ('.' decimal, ',' thousands). "121K subscribers" becomes "121k", giving 121,000.
		/// "1.5 million" becomes "1.5million"; it does not end in "m", so the million branch gives
		/// 1,500,000. "121,869" gives 121,869. Unparseable text throws FormatException.
		/// </summary>
		private static long ConvertAbbreviationToValue(string abbreviation)
		{
			//Striping text option
			abbreviation = abbreviation.ToLower()
				.Replace("subscribers", "")
				.Replace("subscriber", "")
				.Trim()
				.Replace(" ", "");

			System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");

			//Check suffix
			if (abbreviation.EndsWith("k") || abbreviation.EndsWith("K"))
			{
				abbreviation = abbreviation.Substring(0, abbreviation.Length - 1);
				return Convert.ToInt64(decimal.Parse(abbreviation, cultureInfo) * KILO);
			}

			if (abbreviation.EndsWith("m") || abbreviation.EndsWith("M"))
			{
				abbreviation = abbreviation.Substring(0, abbreviation.Length - 1);
				return Convert.ToInt64(decimal.Parse(abbreviation, cultureInfo) * MIL);
			}

			if (abbreviation.EndsWith("million") || abbreviation.EndsWith("Million"))
			{
				abbreviation = abbreviation.Substring(0, abbreviation.Length - 7);
				return Convert.ToInt64(decimal.Parse(abbreviation, cultureInfo) * MIL);
			}

			return long.Parse(abbreviation, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowThousands, cultureInfo);
		}

		/// <summary>
		/// Posts the tokens and user identity to the server. On a non-null reply it saves and
		/// returns a Channel built from that reply for this user; otherwise nothing is saved and
		/// null is returned.
		/// </summary>
		public static async Task<Channel> LoginAsync(string accessToken, string refreshToken, Guid userId, Guid userToken)
		{
			//Send to remote
			var channelProxy = await PostRemoteAsync<YouTubeChannelProxy_v2>(ApplicationSettings.GetFullUrl($"/mobileapi/youtubechannels/login"), new YouTubeChannelProxy_v2
			{
				AccessToken = accessToken,
				RefreshToken = refreshToken,
				UserId = userId,
				Token = userToken
			}).ConfigureAwait(continueOnCapturedContext: false);

			//If null then failed
			if (channelProxy == null)
				return null;

			//Convert proxy to local
			var channel = new Channel(userId, channelProxy);

			//Save to local
			await DataStore.InsertObject(channel);

			//Return local channel
			return channel;
		}

		public static async Task<List<Channel>> GetRemoteAsync(User user)
		{
			//Skip if a refresh is already in progress
			if (_isGettingRemote)
			{
				return null;
			}
			try
			{
				_isGettingRemote = true;
				//Get from remote
				var userProxy = await GetRemoteAsync<UserProxy_v2>(ApplicationSettings.GetFullUrl($"/mobileapi/users/getincludingyoutubechannels_v2"), user)
					.ConfigureAwait(continueOnCapturedContext: false);

				// A null reply returns null and leaves local channels unchanged.
				if (userProxy == null)
					return null;

				//Convert proxy to local
				var channels = userProxy.YouTubeChannels
					.Select(c => new Channel(user.Id, c))
					.ToList();

				// Each channel in the reply is stored under the given user's Id, and the same list
				// is returned.
				await DataStore.InsertObjects(channels);

				return channels;
			}
			finally
			{
				_isGettingRemote = false;
			}
		}
	}
}
