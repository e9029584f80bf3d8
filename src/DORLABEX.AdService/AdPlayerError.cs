/*
 * Error code and message pair; the int constructor stores the code as a string, so 404 becomes
 * "404".
 */
namespace DORLABEX.Advertisement
{
	public class AdPlayerError
	{
		public string errCode;
		public string errMsg;

		public AdPlayerError(string errCode, string errMsg)
		{
			this.errCode = errCode;
			this.errMsg = errMsg;
		}

		public AdPlayerError(int errCode, string errMsg):this(errCode.ToString(), errMsg)
		{ }
	}
}
