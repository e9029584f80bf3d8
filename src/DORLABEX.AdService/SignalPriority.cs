/*
 * Named priority value 100 below SignalSetting's default.
 */
namespace DORLABEX.EventDispacher
{
	// 信号优先级（数值越小越先执行）
	public static class SignalPriority
	{
		public const int ABOVE_NORMAL = SignalSetting.DEFAULT_PRIORITY - 100;
	}
}
