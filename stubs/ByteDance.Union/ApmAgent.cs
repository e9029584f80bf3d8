// Stand-in for the ByteDance APM SDK: ApmAgent (performance monitoring; nothing is measured here).
public static class ApmAgent
{
    public static void Init()
    {
    }
}
