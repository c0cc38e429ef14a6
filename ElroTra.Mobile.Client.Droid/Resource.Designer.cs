#pragma warning disable 1591

namespace ElroTra.Mobile.Client.Droid
{
	public partial class Resource
	{
		public partial class Drawable
		{
			// aapt resource value: 0x7F080000
			public const int CheckboxChecked25 = 2131230720;
		}

		public partial class Layout
		{
			// aapt resource value: 0x7F0B0000
			public const int Tabbar = 2131427328;

			// aapt resource value: 0x7F0B0001
			public const int Toolbar = 2131427329;
		}

		public partial class Style
		{

			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() { }
		}
	}
}
#pragma warning restore 1591
