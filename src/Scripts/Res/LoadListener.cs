/*
 * Adapts two optional callbacks to ResMgr.ILoadListeners. Success forwards the loaded asset and
 * Failure takes no argument, and each is skipped when no handler is attached.
 */
using System;
using UnityEngine;

//组件化(IOC, DI)
public class LoadListener: ResMgr.ILoadListeners
{
    public delegate void FailureDelegate();
    public delegate void SuccessDelegate(UnityEngine.Object obj);

    //成功回调的事件
    public SuccessDelegate OnSuccess;
    public FailureDelegate OnFailure;

    public LoadListener(SuccessDelegate success = null, FailureDelegate failure = null)
    {
        OnSuccess += success;
        OnFailure += failure;
    }

    public void Failure()
    {
        if (OnFailure != null)
            OnFailure();
    }

    public void Success(UnityEngine.Object asset)
    {
        if (OnSuccess != null)
        {
            OnSuccess(asset);

        }
    }
}
