using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// A signed-in account: the token reply's fields (access_token, refresh_token, ...).
    /// </summary>
    public class Account
    {
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public string Serialize()
        {
            return JsonConvert.SerializeObject(Properties);
        }
    }
}
