/*
 * Forwards two end-of-logo calls to the serialized StartUnit reference, which must be assigned.
 */
using UnityEngine;

public class StartAnimationChanger : MonoBehaviour {

    [SerializeField]
    private StartUnit startUnit;
    
    /// ラインロゴフレーム処理ちゅー.
    public void EndLineLogo()
    {
        startUnit.EndLineLogo();
    }

    // ロゴフレーム処理ちゅー.
    public void EndVoltageLogo()
    {
        startUnit.EndVoltageLogo();
    }
}
