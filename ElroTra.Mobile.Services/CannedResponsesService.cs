/*
 * Keeps canned responses in step between the server and the local DataStore. Saves and deletes go
 * to the server first, and the local copy changes only after a non-null server reply, so a failed
 * request leaves local data untouched. GetRemoteAsync fetches only records modified since the
 * newest local one and stores them. A static flag makes an overlapping refresh return null
 * immediately. Local records are read under the BaseModel.DataStoreChannelId key fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Services
{
	public class CannedResponsesService : BaseService
	{
		/// <summary>
		/// True only while GetRemoteAsync runs; it is cleared in a finally block so an exception
		/// cannot leave it set.
		/// </summary>
		static bool _isGettingRemote;

		public static async Task<bool> DeleteAsync(CannedResponse cannedResponse)
		{
			//Delete remote 
			var result = await PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl($"/mobileapi/cannedresponses/delete_v2"), cannedResponse.ConvertToProxy())
							.ConfigureAwait(continueOnCapturedContext: false);

			// A null server reply means the delete failed; the local record is kept and false is
			// returned.
			if (result == null)
				return false;

			//Delete local
			await DeleteLocalAsync(cannedResponse);

			return true;
		}

		public static async Task DeleteLocalAsync(CannedResponse cannedResponse)
		{
			//Delete local
			await DataStore.DeleteObject(cannedResponse);
		}

		public static async Task<List<CannedResponse>> GetLocalAsync()
		{
			return await DataStore.GetObjects<CannedResponse>(keyFragment: BaseModel.BuildDataStoreKey(new string[] { BaseModel.DataStoreChannelId }));
		}

		/// <summary>
		/// One canned response without unlimited access, otherwise effectively no limit. A null
		/// user throws.
		/// </summary>
		public static int GetMaxAllowed(User user)
		{
			if (!user.HasUnlimitedAccess)
				return 1;
			else
				return int.MaxValue;
		}

		public static async Task<List<CannedResponse>> GetRemoteAsync()
		{
			//Skip if a refresh is already in progress
			if (_isGettingRemote)
			{
				return null;
			}
			try
			{
				_isGettingRemote = true;
				//Get last modified date from local
				var localCannedResponse = (await DataStore.GetObjects<CannedResponse>(keyFragment: BaseModel.BuildDataStoreKey(new string[] { BaseModel.DataStoreChannelId })))
					.OrderByDescending(n => n.DateModified).FirstOrDefault();
				// Without local records the parameter is the literal text "null"; otherwise it
				// comes from the newest DateModified.
				string modifiedSinceString = localCannedResponse != null ? localCannedResponse.DateModified.ConvertToModifiedSinceUrlParameter() : "null";

				//Get from remote
				var remoteCannedResponses = await GetRemoteAsync<List<CannedResponseProxy>>(ApplicationSettings.GetFullUrl($"/mobileapi/cannedresponses/getall_v3?modifiedSince={modifiedSinceString}"))
								.ConfigureAwait(continueOnCapturedContext: false);
				// On a null reply nothing is written locally and the caller gets null, the same
				// value an overlapping call gets.
				if (remoteCannedResponses == null)
					return null;

				//Convert proxy to local
				var changedCannedResponses = remoteCannedResponses
					.Select(p => new CannedResponse(p))
					.ToList();

				//Save to local
				await DataStore.InsertObjects(changedCannedResponses);

				//Return local
				return changedCannedResponses;
			}
			finally
			{
				_isGettingRemote = false;
			}
		}

		public static async Task<bool> SaveAsync(CannedResponse cannedResponse)
		{
			//Save remote
			var cannedResponseProxy = await PostRemoteAsync<CannedResponseProxy>(ApplicationSettings.GetFullUrl($"/mobileapi/cannedresponses/save_v2"), cannedResponse.ConvertToProxy())
							.ConfigureAwait(continueOnCapturedContext: false);

			// The local instance is updated with server values before InsertObject, so the stored
			// record carries them; on a null reply neither step happens.
			if (cannedResponseProxy == null)
				return false;

			//Update local instance with remote values (e.g. Id)
			cannedResponse.UpdateFromProxy(cannedResponseProxy);

			//Save local
			await DataStore.InsertObject(cannedResponse);

			return true;
		}
	}
}
