/*
 * Base play argument with a name, tag and game session id; its JSON overwrite hook is empty unless
 * overridden.
 */
namespace DORLABEX.Advertisement
{
	public class AdPlayArg
	{
		public string name { get; set; }
		public int playTag { get; set; }
		/// <summary>
		/// 游戏设定的sessionId。
		/// </summary>
		public int sessionId { get; set; }

		public virtual void FromJsonStringOverwrite(string jsonStr)
		{
		}
	}
}
