/*
 * Routes Signal_ActiveFaultIcon to one FloatingFault: each emitted Transform becomes its target,
 * and the icon is shown in fault mode, restarting any animation already running.
 */
using DORLABEX.EventDispacher;
using UnityEngine;

public class TouchHitUIManger : MonoBehaviour
{
    public FloatingFault m_floatingFault;

    public  static LazySignal<Transform> Signal_ActiveFaultIcon;

    private void OnEnable()
    {
        Signal_ActiveFaultIcon.Add(ActiveFaultIcon, 1000);
    }


    private void OnDestroy()
    {
        Signal_ActiveFaultIcon.Remove(ActiveFaultIcon);
    }
    void ActiveFaultIcon(Transform trans)
    {
        m_floatingFault.SetTarget(trans);
        m_floatingFault.Init(true);
    }
}
