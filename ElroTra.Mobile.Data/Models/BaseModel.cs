using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ElroTra.Mobile.Data.Configuration;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// Base of every stored model: an Id, the flags list pages act on, change notices and the
    /// data store key.
    /// </summary>
    public abstract class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Id { get; set; }

        public bool IsNew { get; set; }

        public bool IsDeleted { get; set; }

        public static string DataStoreApplicationId => "ElroTra";

        public static string DataStoreChannelId => ApplicationSettings.ContextChannelId?.ToString();

        public static string DataStoreUserId => ApplicationSettings.ContextUserId?.ToString();

        /// <summary>
        /// By default a model is kept under the context user and channel.
        /// </summary>
        public virtual string DataStoreId => BuildDataStoreKey(GetType().Name, DataStoreUserId, DataStoreChannelId, Id.ToString());

        /// <summary>
        /// Each part is wrapped in "_", so a key built from one part (a fragment) is found inside
        /// every full key holding that part, e.g. "_Video_u_c_i_" contains "_c_".
        /// </summary>
        public static string BuildDataStoreKey(params string[] parts)
        {
            return "_" + string.Join("_", parts) + "_";
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return SetField(ref field, value, new List<string> { propertyName });
        }

        protected bool SetField<T>(ref T field, T value, List<string> propertyNames)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            return true;
        }
    }
}
