namespace MemeCreator.Droid
{
	public partial class Resource
	{
		public class Drawable
		{
			
			// aapt resource value: 0x7f02001a
			public const int btn_switch_off = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int btn_switch_on = 2130837531;
		}
	}
}
