namespace DORLABEX.UI
{
    /// <summary>
    /// 界面打开参数组件的标记接口
    /// </summary>
    public interface IViewOpenArgs
    {
    }
}
