// Stand-in for the UnityEngine.Events UnityAction delegates (Unity engine is not available here).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
